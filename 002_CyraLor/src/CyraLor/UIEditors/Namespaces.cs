// Namespaces that MailAccountsForm and PreviewForm2 import and that hold none of the types they use.
namespace ComdaOpenXml { }
namespace CyraLor.classes.adapters { }
namespace CyraLor.classes.api_methods { }
namespace CyraLor.services_ctd.classes { }
