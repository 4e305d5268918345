// Stand-in for the Vcp framework's module system: modules load in DependsOn order, their
// PreConfigureServices and ConfigureServices run on the host's services, and
// OnApplicationInitialization runs on the built application.
using System.Reflection;
using Ixtetor.Vcp.Modularity;
using Microsoft.AspNetCore.Builder;

namespace Ixtetor.Vcp.Modularity
{
    [AttributeUsage(AttributeTargets.Class)]
    public class DependsOnAttribute(params Type[] dependedTypes) : Attribute
    {
        public Type[] DependedTypes { get; } = dependedTypes;
    }

    public class ServiceConfigurationContext(IServiceCollection services)
    {
        public IServiceCollection Services { get; } = services;
    }

    public class ApplicationInitializationContext(WebApplication app)
    {
        public WebApplication App { get; } = app;
        public IServiceProvider ServiceProvider => App.Services;
    }

    public abstract class VcpModule
    {
        internal IServiceCollection Services { get; set; } = null!;

        public virtual void PreConfigureServices(ServiceConfigurationContext context) { }
        public virtual void ConfigureServices(ServiceConfigurationContext context) { }
        public virtual void OnApplicationInitialization(ApplicationInitializationContext context) { }

        protected void PreConfigure<TOptions>(Action<TOptions> action) => Services.PreConfigure(action);
        protected void Configure<TOptions>(Action<TOptions> action) where TOptions : class => Services.Configure(action);
    }

    public class PreConfigureActionList<TOptions> : List<Action<TOptions>>;
}

namespace Microsoft.Extensions.DependencyInjection
{
    public static class VcpServiceCollectionExtensions
    {
        public static void PreConfigure<TOptions>(this IServiceCollection services, Action<TOptions> action) => services.GetPreConfigureActions<TOptions>().Add(action);

        public static TOptions ExecutePreConfiguredActions<TOptions>(this IServiceCollection services, TOptions options)
        {
            services.GetPreConfigureActions<TOptions>().ForEach(action => action(options));
            return options;
        }

        private static PreConfigureActionList<TOptions> GetPreConfigureActions<TOptions>(this IServiceCollection services)
        {
            if (services.FirstOrDefault(d => d.ServiceType == typeof(PreConfigureActionList<TOptions>))?.ImplementationInstance is not PreConfigureActionList<TOptions> actions)
            {
                services.AddSingleton(actions = new PreConfigureActionList<TOptions>());
            }
            return actions;
        }

        /// <summary>Loads the startup module and the modules it depends on, dependencies first.</summary>
        public static void AddApplication<TStartupModule>(this IServiceCollection services) where TStartupModule : VcpModule
        {
            var modules = new List<VcpModule>();
            void Load(Type type)
            {
                if (modules.Any(m => m.GetType() == type)) return;
                foreach (var dependency in type.GetCustomAttributes<DependsOnAttribute>().SelectMany(a => a.DependedTypes)) Load(dependency);
                modules.Add((VcpModule)Activator.CreateInstance(type)!);
            }
            Load(typeof(TStartupModule));

            var context = new ServiceConfigurationContext(services);
            services.AddSingleton<IReadOnlyList<VcpModule>>(modules);
            modules.ForEach(m => m.Services = services);
            modules.ForEach(m => m.PreConfigureServices(context));
            modules.ForEach(m => m.ConfigureServices(context));
        }
    }
}

namespace Microsoft.AspNetCore.Builder
{
    public static class VcpApplicationBuilderExtensions
    {
        public static void InitializeApplication(this WebApplication app)
        {
            var context = new ApplicationInitializationContext(app);
            foreach (var module in app.Services.GetRequiredService<IReadOnlyList<VcpModule>>()) module.OnApplicationInitialization(context);
        }
    }
}
