// Namespaces that files import with "using" but take nothing from. They are declared empty so
// those using lines compile.

namespace TormeRix.Utility { }
namespace TormeRix.Util { }
namespace TormeRix.Models { }
namespace TormeRix.Extensions { }
namespace TormeRix.Sound { }
namespace TormeRix.UILogic { }
namespace RalraLia.ResourceLoader { }
