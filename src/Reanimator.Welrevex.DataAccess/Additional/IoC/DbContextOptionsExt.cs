/*
 * Points a DataContext options builder at the SQLite file Welrevex.Data.db and returns the built
 * options, for both runtime and design-time setup.
 */
using Microsoft.EntityFrameworkCore;

namespace Reanimator.Welrevex.DataAccess.Additional
{
    public static class DbContextOptionsExt
    {
        public static DbContextOptions<DataContext> UseDefaultSqLiteOptions(
            this DbContextOptionsBuilder<DataContext> optionsBuilder)
        {
            optionsBuilder.UseSqlite("Data Source=Welrevex.Data.db");
            return optionsBuilder.Options;
        }
    }
}
