// Stand-ins for namespaces that the game's files only name in a using: nothing in them is called. A namespace
// reaches another assembly only through a type, so each holds an empty internal one.
namespace UnityEngine.Advertisements { internal class Namespace { } }
namespace UnityEngine.Events { internal class Namespace { } }
namespace UnityEngine.SceneManagement { internal class Namespace { } }
namespace UnityEngine.Purchasing.Extension { internal class Namespace { } }
namespace AppodealAds.Unity.Api { internal class Namespace { } }
namespace AppodealAds.Unity.Common { internal class Namespace { } }
