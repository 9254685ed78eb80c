namespace SelsaRen.Enforce.Model.Properties
{
    /// <summary>
    /// Strings of Resources.resx: the HTML report templates and the messages of the model.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("SelsaRen.Enforce.Model.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string HtmlReportTemplate
        {
            get { return ResourceManager.GetString("HtmlReportTemplate", resourceCulture); }
        }

        internal static string HtmlReportDatabaseBlockTemplate
        {
            get { return ResourceManager.GetString("HtmlReportDatabaseBlockTemplate", resourceCulture); }
        }

        internal static string HtmlReportExpandDbPanelsMethodCalls
        {
            get { return ResourceManager.GetString("HtmlReportExpandDbPanelsMethodCalls", resourceCulture); }
        }

        internal static string HtmlReportCellTemplate
        {
            get { return ResourceManager.GetString("HtmlReportCellTemplate", resourceCulture); }
        }

        internal static string HtmlReportServerDetailsRowTemplate
        {
            get { return ResourceManager.GetString("HtmlReportServerDetailsRowTemplate", resourceCulture); }
        }

        internal static string HtmlReportDbDetailsRowTemplate
        {
            get { return ResourceManager.GetString("HtmlReportDbDetailsRowTemplate", resourceCulture); }
        }

        internal static string HtmlReportSeveritiesIteration
        {
            get { return ResourceManager.GetString("HtmlReportSeveritiesIteration", resourceCulture); }
        }

        internal static string HtmlReportDatabaseInfo
        {
            get { return ResourceManager.GetString("HtmlReportDatabaseInfo", resourceCulture); }
        }

        internal static string HtmlReportDatabaseSummaryRowTemplate
        {
            get { return ResourceManager.GetString("HtmlReportDatabaseSummaryRowTemplate", resourceCulture); }
        }

        internal static string HtmlReportServerViolationsBySeverityRowTemplate
        {
            get { return ResourceManager.GetString("HtmlReportServerViolationsBySeverityRowTemplate", resourceCulture); }
        }

        internal static string HtmlReportDbViolationsBySeverityRowTemplate
        {
            get { return ResourceManager.GetString("HtmlReportDbViolationsBySeverityRowTemplate", resourceCulture); }
        }

        internal static string MaxDBViolationCount
        {
            get { return ResourceManager.GetString("MaxDBViolationCount", resourceCulture); }
        }

        internal static string MaxDBImpactScore
        {
            get { return ResourceManager.GetString("MaxDBImpactScore", resourceCulture); }
        }

        internal static string MaxDBErrorCount
        {
            get { return ResourceManager.GetString("MaxDBErrorCount", resourceCulture); }
        }

        internal static string LoadFromProjectErrorMessage
        {
            get { return ResourceManager.GetString("LoadFromProjectErrorMessage", resourceCulture); }
        }
    }
}
