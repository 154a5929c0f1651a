/*
 * Holds a PKCS#11 public and private key object together, set once in the constructor and exposed
 * read-only.
 */
using Net.Sf.Pkcs11.Objects;

namespace Net.Sf.Pkcs11 {
	public class KeyPair {

		private PublicKey pubKey;
		private PrivateKey privKey;

		public Net.Sf.Pkcs11.Objects.PublicKey PublicKey {
			get { return pubKey; }
		}

		public Net.Sf.Pkcs11.Objects.PrivateKey PrivateKey {
			get { return privKey; }
		}

		public KeyPair(PublicKey publicKey, PrivateKey privateKey) {
			pubKey = publicKey;
			privKey = privateKey;
		}
	}
}
