/*
 * Exposes AllDatabaseTypes, a flags value combining all five listed database types, set once in
 * the static constructor.
 */
namespace ZenreVex.Database
{
    public static class DatabaseTypesExtensions
    {
        static DatabaseTypesExtensions()
        {
            AllDatabaseTypes = DatabaseTypes.HM1 | DatabaseTypes.HM2 | DatabaseTypes.PT4 | DatabaseTypes.TELVAREL2 | DatabaseTypes.TELVAREL3;
        }

        public static DatabaseTypes AllDatabaseTypes;
    }
}
