/*
 * Lets EF Core design-time tools such as migrations build a DataContext with the same SQLite
 * options the app uses; the command-line args are ignored.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;

namespace Reanimator.Welrevex.DataAccess.Additional

{
    internal class SqliteDesignTimeDbContextFactory : IDesignTimeDbContextFactory<DataContext>
    {
        public DataContext CreateDbContext(string[] args)
        {
            return new DataContext(new DbContextOptionsBuilder<DataContext>()
                .UseDefaultSqLiteOptions());
        }
    }
}
