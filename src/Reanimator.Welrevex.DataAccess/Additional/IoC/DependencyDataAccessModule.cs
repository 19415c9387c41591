/*
 * Autofac module that, when loaded, builds one DataContext and one Repo over it and registers both
 * as instances, so every IDataContext and IRepo taken from the container is that same pair.
 */
using Autofac;
using Microsoft.EntityFrameworkCore;

namespace Reanimator.Welrevex.DataAccess.Additional
{
    public class DependencyDataAccessModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            DataContext dataContext = new DataContext(new DbContextOptionsBuilder<DataContext>().UseDefaultSqLiteOptions());
            Repo repo = new Repo(dataContext);
            builder.RegisterInstance(dataContext).As<IDataContext>();
            builder.RegisterInstance(repo).As<IRepo>();
            base.Load(builder);
        }
    }
}
