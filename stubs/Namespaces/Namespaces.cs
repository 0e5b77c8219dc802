// Stands in for outside namespaces the game only names in `using` directives (DOTween's DG.Tweening, UI, Thunder.AB): no type of theirs is used.
// An empty declaration in source is enough for a `using` directive.
namespace DG.Tweening { }
namespace UI { }
namespace Thunder.AB { }
