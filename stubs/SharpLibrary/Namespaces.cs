// Stands in for the outside control library's namespaces that the program imports but takes no type
// from (SharpLibrary, .Collections, .ColorManagement), and for its enums in SharpLibrary.WinControls.
namespace SharpLibrary { internal static class NamespaceAnchor { } }
namespace SharpLibrary.Collections { internal static class NamespaceAnchor { } }
namespace SharpLibrary.ColorManagement { internal static class NamespaceAnchor { } }

namespace SharpLibrary.WinControls
{
	/// <summary>Open or closed; Maximized and Minimized are the same two states under other names.</summary>
	public enum CollapsiblePanelState { Expanded = 0, Collapsed = 1, Maximized = Expanded, Minimized = Collapsed }

	/// <summary>Full: the panels take the bar's whole width between the side margins.</summary>
	public enum CollapsiblePanelResizeMode { Full }

	public enum ScrollBarExStyle { Classic, Visual2005 }

	/// <summary>Office2003: title strips drawn as a light gradient with rounded top corners.</summary>
	public enum VisualStyle { Office2003 }

	public enum SliderStyle { Normal }
}
