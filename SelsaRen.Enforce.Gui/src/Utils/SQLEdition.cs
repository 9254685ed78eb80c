namespace SelsaRen.Enforce.Gui.Utils
{
    /// <summary>
    /// Enum representing the applicable SQL Server editions.
    /// </summary>
    public enum SQLEdition
    {
        /// <summary>
        /// Starting at 1 leaves 0 unnamed. An unset value is 0, not Unknown (7).
        /// </summary>
        Personal = 1,
        Standard,
        Enterprise,
        Express,
        Azure,
		SQLDataWarehouse,
        Unknown
    }
}
