using Xunit;

// Windows and the SQL Server stand-in's catalog folder (ENFORCE_SQLSERVER_DIR) are process-wide: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
