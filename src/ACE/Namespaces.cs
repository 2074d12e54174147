// Namespaces that files import without using anything from them.
namespace ACE.Extensions.Numerics { }
namespace ACE.UI.Input { }
namespace UI.Screen { }
namespace UI.Settings { }
