// Stands in for DevExpress WinForms namespaces that the project names in using directives but takes nothing from.
namespace DevExpress.Tutorials { internal class NamespaceMarker { } }
namespace DevExpress.Data.Filtering { internal class NamespaceMarker { } }
namespace DevExpress.Data.Filtering.Helpers { internal class NamespaceMarker { } }
namespace DevExpress.XtraBars.Docking { internal class NamespaceMarker { } }
namespace DevExpress.XtraBars.Ribbon.ViewInfo { internal class NamespaceMarker { } }
namespace DevExpress.XtraEditors.Registrator { internal class NamespaceMarker { } }
namespace DevExpress.XtraGrid.Views.BandedGrid { internal class NamespaceMarker { } }
namespace DevExpress.XtraGrid.Views.Layout { internal class NamespaceMarker { } }
namespace DevExpress.XtraGrid.Views.Layout.ViewInfo { internal class NamespaceMarker { } }
namespace DevExpress.XtraNavBar { internal class NamespaceMarker { } }
namespace DevExpress.XtraLayout.Items { internal class NamespaceMarker { } }
namespace DevExpress.XtraTreeList.ViewInfo.Internal { internal class NamespaceMarker { } }
