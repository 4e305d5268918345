// Stand-in for the Vcp framework's object mapping: the Mapperly mappers of a module's assembly,
// found by their MapperBase type and called through IObjectMapper.
using Ixtetor.Vcp.Mapperly;
using Ixtetor.Vcp.Modularity;

namespace Ixtetor.Vcp.Mapperly
{
    public abstract class MapperBase<TSource, TDestination>
    {
        public abstract TDestination Map(TSource source);
        public abstract void Map(TSource source, TDestination destination);
    }

    public interface IObjectMapper
    {
        TDestination Map<TSource, TDestination>(TSource source);
    }

    public class MapperlyObjectMapper(IServiceProvider serviceProvider) : IObjectMapper
    {
        public TDestination Map<TSource, TDestination>(TSource source) =>
            serviceProvider.GetRequiredService<MapperBase<TSource, TDestination>>().Map(source);
    }

    public class VcpMapperlyModule : VcpModule
    {
        public override void ConfigureServices(ServiceConfigurationContext context) =>
            context.Services.AddTransient<IObjectMapper, MapperlyObjectMapper>();
    }
}

namespace Microsoft.Extensions.DependencyInjection
{
    public static class VcpMapperlyServiceCollectionExtensions
    {
        /// <summary>Registers each mapper of the module's assembly under its MapperBase type.</summary>
        public static IServiceCollection AddMapperlyObjectMapper<TModule>(this IServiceCollection services)
        {
            foreach (var type in typeof(TModule).Assembly.GetTypes().Where(t => !t.IsAbstract))
            {
                for (var baseType = type.BaseType; baseType != null; baseType = baseType.BaseType)
                {
                    if (baseType.IsGenericType && baseType.GetGenericTypeDefinition() == typeof(MapperBase<,>))
                    {
                        services.AddTransient(baseType, type);
                    }
                }
            }
            return services;
        }
    }
}
