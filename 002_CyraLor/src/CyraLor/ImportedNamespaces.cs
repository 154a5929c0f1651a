// Namespaces that SignForm imports but uses no type from; they only have to exist.
namespace CyraLor.Util { }
namespace CyraLor.Util.Storage { }
