using System.IO.IsolatedStorage;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Web;
using System.Runtime.Serialization.Json;

namespace LMS
{
}
