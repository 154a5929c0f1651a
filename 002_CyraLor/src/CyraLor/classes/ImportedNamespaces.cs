// Namespaces that the profile editors and Filler import but use no type from; they only have to exist.
namespace CTHooks.ExternalSign.CTPcSc { }
namespace Microsoft.SmartCard.PcscSpecifics { }
namespace TorreliaUtils { }
namespace Com.Velladex.CyraLor.crypto { }
namespace CyraLor.P7M { }
