/*
 * Wraps an SMO database file as a sub-object of its owning database, giving the base the file's
 * name and string form and using that same name as its key.
 */
using SMO = Microsoft.SqlServer.Management.Smo;

namespace SelsaRen.Enforce.SqlServer
{

    public abstract class DatabaseFile :
      DatabaseSubObject
        {
      private readonly SMO.DatabaseFile smoDbFile;

      /// <summary>
      /// The SMO file must be non-null, since its Name and ToString() are read in the base call.
      /// </summary>
      internal DatabaseFile(SMO.DatabaseFile dbf, Database db)
        : base(db, dbf.Name, dbf.ToString())
            {
        this.smoDbFile = dbf;
      }

      internal SMO.DatabaseFile SmoDatabaseFile
            {
        get
                {
          return smoDbFile;
        }
      }

      /// <summary>
      /// Gets the SQL object type
      /// </summary>
      public override SqlMetaData.SqlObjectTypeScope SqlObjectType
            {
        get
                {
                    return SqlMetaData.SqlObjectTypeScope.DatabaseFile;
                }
            }

      internal override string Key
            {
        get
                {
          return smoDbFile.Name;
                }
            }


        }
}
