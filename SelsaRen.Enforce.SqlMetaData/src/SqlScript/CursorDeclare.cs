using System.Collections.Generic;
using System.Linq;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlScript
{
  public sealed class CursorDeclare: CursorBase
  {
    /// <summary>
    /// Assumes the declaration contains at least one nested select; an empty list throws here.
    /// </summary>
    public SelectStatement ForSelect => SubQueries.ToList()[0];

    /// <summary>
    /// Obtains the cursor name
    /// </summary>
    public override string Name => Stick.Text(".//object_name_base");

    /// <summary>
    /// Obtains the cursor scope i.e. LOCAL/GLOBAL/NotDefined
    /// </summary>
    public CursorScope Scope => LazyLoadedCursorScope();

    /// <summary>
    /// Obtain the cursor type i.e. STATIC/KEYSET/DYNAMIC/FAST_FORWARD/NotDefined
    /// </summary>
    public CursorType Type => LazyLoadedCursorType();

    /// <summary>
    /// Obtain the cursor lock strategy, how cursor can be updated
    /// </summary>
    public CursorLockStategy CursorLockStategy => LazyLoadedCursorLockStategy();

    /// <summary>
    /// Identify whether the cursor is declared INSENSITIVE or not
    /// </summary>
    public bool IsISOInsensitive => rawdata.Contains(" insensitive ");

    /// <summary>
    /// Identify whether the cursor is scrollable or not
    /// </summary>
    public bool IsScrollable => rawdata.Contains(" scroll ");

    /// <summary>
    /// Identify whether the cursor type_warning is specified or not
    /// </summary>
    public bool IsTypeWarning => rawdata.Contains(" type_warning ");

    /// <summary>
    /// Identify whether the cursor is read only or not
    /// </summary>
    public bool IsReadonly => IsISOInsensitive || Type == CursorType.Static || Type == CursorType.FastForward || CursorLockStategy == CursorLockStategy.ReadOnly;

    /// <summary>
    /// Obtains the parent of the cursor declaration
    /// </summary>
    public StatementsHolder OwnerScope => (StatementsHolder)Parent;

    /// <summary>
    /// Obtains the corresponding OPEN operator or null
    /// </summary>
    public CursorOpen Open => LazyLoadedOpen();

    /// <summary>
    /// Obtains the corresponding FETCH operators
    /// </summary>
    public IReadOnlyCollection<CursorFetch> Fetches => LazyLoadedFetches();

    /// <summary>
    /// Obtains the corresponding CLOSE operator or null
    /// </summary>
    public CursorClose Close => LazyLoadedClose();

    /// <summary>
    /// Obtains the corresponding DEALLOCATE operator or null
    /// </summary>
    public CursorDeallocate Deallocate => LazyLoadedDeallocate();

    /// <summary>
    /// Obtains the WHILE loop statement corresponding to the cursor
    /// </summary>
    public WhileStatement GeneralLoop => LazyLoadedGeneralLoop();

    /// <summary>
    /// Lower-cased declaration text with spaces normalized, so option checks below match whole
    /// words surrounded by single spaces.
    /// </summary>
    private string rawdata;

    public CursorDeclare(StatementBuilder builder) : base(builder)
    {
      // Keywords are found by substring on this text, so a keyword at the very start or end
      // without a neighbouring space is not matched.
      rawdata = StringExtensions.NormalizeSpaces(XmlExtensions.Text(builder.stick)).ToLower();
    }

    private CursorType LazyLoadedCursorType()
    {
      // Checks run in order and the first match wins, so a declaration naming two types reports
      // the earlier one in this list.
      if (rawdata.Contains(" static "))
      {
        return CursorType.Static;
      }
      else if (rawdata.Contains(" keyset "))
      {
        return CursorType.Keyset;
      }
      else if (rawdata.Contains(" dynamic "))
      {
        return CursorType.Dynamic;
      }
      else if (rawdata.Contains(" fast_forward "))
      {
        return CursorType.FastForward;
      }
      else
      {
        return CursorType.NotDefined;
      }
    }

    private CursorLockStategy LazyLoadedCursorLockStategy()
    {
      if (rawdata.Contains(" read_only "))
      {
        return CursorLockStategy.ReadOnly;
      }
      else if (rawdata.Contains(" scroll_locks "))
      {
        return CursorLockStategy.ScrollLocks;
      }
      else if (rawdata.Contains(" optimistic "))
      {
        return CursorLockStategy.Optimistic;
      }
      else
      {
        return CursorLockStategy.NotDefined;
      }
    }

    private CursorScope LazyLoadedCursorScope()
    {
      // A name starting with @ is a cursor variable, which is always reported as local.
      if (Name.StartsWith("@"))
      {
        return CursorScope.Local;
      }
      else if (Stick.TextArray(".//cursor_option_list").ContainsIgnoreCase("local"))
      {
        return CursorScope.Local;
      }
      else if (Stick.TextArray(".//cursor_option_list").ContainsIgnoreCase("global"))
      {
        return CursorScope.Global;
      }
      else
      {
        return CursorScope.NotDefined;
      }
    }

    /// <summary>
    /// Takes the first OPEN with the same name placed after the declaration, as ordered in the
    /// owner's list; OPENs before the declaration are ignored.
    /// </summary>
    private CursorOpen LazyLoadedOpen()
    {
      foreach (var stm in OwnerScope.CursorOpenStatements)
      {
        if (stm.Name.IsEqual(Name) && stm.Position > Position)
        {
          return stm;
        }
      }
      return null;
    }

    /// <summary>
    /// Collects every FETCH of the same name after the declaration; empty when there is none.
    /// </summary>
    private IReadOnlyCollection<CursorFetch> LazyLoadedFetches()
    {
      var lst = new List<CursorFetch>();
      foreach (var stm in OwnerScope.CursorFetchStatements)
      {
        if (stm.Name.IsEqual(Name) && stm.Position > Position)
        {
          lst.Add(stm);
        }
      }
      return lst;
    }

    private CursorClose LazyLoadedClose()
    {
      foreach (var stm in OwnerScope.CursorCloseStatements)
      {
        if (stm.Name.IsEqual(Name) && stm.Position > Position)
        {
          return stm;
        }
      }
      return null;
    }

    private CursorDeallocate LazyLoadedDeallocate()
    {
      foreach (var stm in OwnerScope.CursorDeallocateStatements)
      {
        if (stm.Name.IsEqual(Name) && stm.Position > Position)
        {
          return stm;
        }
      }
      return null;
    }

    /// <summary>
    /// Returns the first WHILE in the owner scope containing a FETCH of this cursor that appears
    /// after the loop start.
    /// </summary>
    private WhileStatement LazyLoadedGeneralLoop()
    {
      foreach (var stm in OwnerScope.WhileStatements)
      {
        foreach (var the_fetch in stm.CursorFetchStatements)
        {
          if (the_fetch.Name.IsEqual(Name) && the_fetch.Position > stm.Position)
          {
            return stm;
          }
        }
      }
      return null;
    }
  }
}
