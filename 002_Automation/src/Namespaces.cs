// Namespaces the game's files import whose types the build does not need.
namespace FlyerDefine { }
namespace GolfPB { }
namespace GolfGameBase { }
namespace UIAnimationClasses { }
