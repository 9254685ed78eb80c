// Stands in for Actipro SyntaxEditor namespaces that the project names in using directives but takes nothing from.
namespace ActiproSoftware.ComponentModel { internal class NamespaceMarker { } }
namespace ActiproSoftware.SyntaxEditor.IO { internal class NamespaceMarker { } }
