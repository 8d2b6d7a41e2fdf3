// Stands in for Syncfusion's Blazor namespaces that the app's pages only import: each holds one type so that the
// namespace exists; nothing uses them.
namespace Syncfusion.Blazor.Calendars { public static class __Anchor { } }
namespace Syncfusion.Blazor.RichTextEditor { public static class __Anchor { } }
namespace Syncfusion.Blazor.Spinner { public static class __Anchor { } }
namespace Syncfusion.Blazor.Data { public static class __Anchor { } }
namespace Syncfusion.Blazor.Lists { public static class __Anchor { } }
namespace Syncfusion.Blazor.Kanban { public static class __Anchor { } }
namespace Syncfusion.Blazor.Charts { public static class __Anchor { } }
namespace Syncfusion.Blazor.PivotView { public static class __Anchor { } }
namespace Syncfusion.Blazor.Spreadsheet { public static class __Anchor { } }
namespace Syncfusion.Blazor.PdfViewer { public static class __Anchor { } }
namespace Syncfusion.Blazor.SplitButtons { public static class __Anchor { } }
namespace Syncfusion.Blazor.Grids.Export { public static class __Anchor { } }
namespace Syncfusion.Pdf.Exporting.XPS.Schema { public static class __Anchor { } }
