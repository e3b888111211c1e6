// Namespaces the game's files import whose types the build does not need.
namespace FlyerDefine { }
namespace GolfPB { }
namespace GolfGameBase { }
namespace UIAnimationClasses { }
namespace TorroLor.MUFramework { }
namespace SBS.Game { }
namespace SBS.Game.Settings { }
namespace mc { }
namespace GameMessages { }
namespace COContent { }
