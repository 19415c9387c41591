/*
 * Builds the Autofac container at startup, registers the services and view models, pairs each view
 * model with its view through implicit data templates, and then opens the main window. The
 * messenger, fragment service and navigation service are registered as single instances, so every
 * view model that asks for one of them shares the same object. The window is created only after
 * the container is built, because its data context is resolved from that container.
 */
using System.Linq;
using System.Reflection;
using System.Windows;
using Autofac;
using Drabevex.SWP;
using Reanimator.Welrevex.Core.Configurations;
using Reanimator.Welrevex.DataAccess.Additional;
using Reanimator.Welrevex.UI.ViewModel;
using Shuriken;

namespace Reanimator.Welrevex.UI
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var builder = new ContainerBuilder();
            builder.RegisterModule<DependencyModule>();
            builder.RegisterModule<DependencyDataAccessModule>();
            builder.RegisterType<Messenger>().As<IMessenger>().SingleInstance();
            builder.RegisterType<FragmentService>().As<IFragmentService>().SingleInstance();
            builder.RegisterType<NavigationService>().As<INavigationService>().SingleInstance();

            // модели представлений UI и шаблоны их представлений (атрибут View)
            var viewModels = typeof(App).Assembly.GetTypes()
                .Where(type => type.IsClass && !type.IsAbstract && !type.IsNested &&
                               typeof(ObservableObject).IsAssignableFrom(type) &&
                               type.Namespace.StartsWith("Reanimator.Welrevex.UI.ViewModel"))
                .ToArray();
            // Selects public-or-not, non-nested, concrete classes deriving from ObservableObject
            // in the ViewModel namespace tree. They are registered as themselves with Autofac's
            // default per-dependency lifetime, so each Resolve gives a new instance.
            builder.RegisterTypes(viewModels);

            foreach (var viewModel in viewModels)
            {
                var view = viewModel.GetCustomAttribute<ViewAttribute>();
                if (view != null)
                {
                    // A DataTemplate keyed by the view-model type makes WPF render any instance of
                    // that type with a new instance of the view named by the attribute. View
                    // models without the attribute get no template.
                    Resources.Add(new DataTemplateKey(viewModel),
                        new DataTemplate(viewModel) { VisualTree = new FrameworkElementFactory(view.ViewType) });
                }
            }

            var container = builder.Build();

            MainWindow = new MainWindow { DataContext = container.Resolve<MainWindowViewModel>() };
            MainWindow.Show();
        }
    }
}
