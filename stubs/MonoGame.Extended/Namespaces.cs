// Stand-in for MonoGame.Extended namespaces that game files import but use nothing from
// (Graphics, the old InputListeners, Serialization.Json, Gui.Controls): declared empty so those usings resolve.
namespace MonoGame.Extended.Graphics { }
namespace MonoGame.Extended.InputListeners { }
namespace MonoGame.Extended.Serialization.Json { }
namespace MonoGame.Extended.Gui.Controls { }
