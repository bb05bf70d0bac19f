// The tests run the report tables, filters and view models, which are internal.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Intel.CommonTools.Tests")]
