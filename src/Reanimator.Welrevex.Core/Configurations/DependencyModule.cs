/*
 * An Autofac module whose Load builds a Serilog logger that writes to a Logs folder under the
 * application base directory, in a file named by the local time of loading. It then registers one
 * SessionService built with that logger as ISessionService, so every resolution gets the same
 * instance.
 */
using Autofac;
using Serilog;
using System;
using System.IO;
using Reanimator.Welrevex.Core.Abstractions;
using Reanimator.Welrevex.Core.Services;

namespace Reanimator.Welrevex.Core.Configurations
{
    public class DependencyModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            var logger = new LoggerConfiguration().WriteTo.File(
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs",
                    $"Log_{DateTime.Now:dd.MM.yyyy-HH_mm_ss}.txt")).CreateLogger();

            var sessionService = new SessionService(logger);

            builder.RegisterInstance(sessionService).As<ISessionService>();

            base.Load(builder);
        }
    }
}
