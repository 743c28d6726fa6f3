// Stands in for the outside imaging library's namespaces that the program imports but takes no type
// from: one internal class each, so that the using directives bind and no public name can clash.
namespace Atalasoft.Azdgui { internal static class NamespaceAnchor { } }
namespace Atalasoft.Imaging.Codec { internal static class NamespaceAnchor { } }
namespace Atalasoft.Imaging.Codec.Pdf { internal static class NamespaceAnchor { } }
namespace Atalasoft.Imaging.CodecsTarga { internal static class NamespaceAnchor { } }
namespace Atalasoft.Imaging.Drawing { internal static class NamespaceAnchor { } }
namespace Atalasoft.Imaging.ImageProcessing { internal static class NamespaceAnchor { } }
namespace Atalasoft.Imaging.ImageProcessing.Color { internal static class NamespaceAnchor { } }
namespace Atalasoft.Imaging.WinControls { internal static class NamespaceAnchor { } }
