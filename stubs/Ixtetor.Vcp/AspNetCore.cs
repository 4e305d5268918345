// Stand-in for the Vcp framework's ASP.NET Core layer: MVC set up from the modules' PreConfigure
// actions, embedded files served, permission names as authorization policies, the menu, the page
// toolbar and layout, VcpPageModel, and framework exceptions answered as 400 and 404.
using System.Reflection;
using System.Security.Claims;
using Ixtetor.Vcp;
using Ixtetor.Vcp.AspNetCore.Mvc;
using Ixtetor.Vcp.AspNetCore.Mvc.Localization;
using Ixtetor.Vcp.Authorization.Permissions;
using Ixtetor.Vcp.Localization;
using Ixtetor.Vcp.Mapperly;
using Ixtetor.Vcp.Modularity;
using Ixtetor.Vcp.UI.Navigation;
using Ixtetor.Vcp.Validation;
using Ixtetor.Vcp.VirtualFileSystem;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;

namespace Ixtetor.Vcp.AspNetCore.Mvc
{
    public class VcpAspNetCoreMvcOptions
    {
        public VcpConventionalControllerOptions ConventionalControllers { get; } = new();
    }

    public class VcpConventionalControllerOptions
    {
        public List<Type> FormBodyBindingIgnoredTypes { get; } = new();
    }

    /// <summary>Answers framework exceptions with their status and message; a POST page handler runs only with a valid model.</summary>
    public class VcpExceptionFilter : IExceptionFilter, IPageFilter
    {
        public void OnException(ExceptionContext context)
        {
            var status = context.Exception switch
            {
                EntityNotFoundException => 404,
                UserFriendlyException or VcpValidationException => 400,
                _ => 0
            };
            if (status == 0) return;
            context.Result = new ContentResult { StatusCode = status, Content = context.Exception.Message };
            context.ExceptionHandled = true;
        }

        public void OnPageHandlerExecuting(PageHandlerExecutingContext context)
        {
            if (!HttpMethods.IsGet(context.HttpContext.Request.Method)) context.ModelState.ThrowIfInvalid();
        }

        public void OnPageHandlerSelected(PageHandlerSelectedContext context) { }
        public void OnPageHandlerExecuted(PageHandlerExecutedContext context) { }
    }

    public static class VcpModelStateExtensions
    {
        public static void ThrowIfInvalid(this ModelStateDictionary modelState)
        {
            if (!modelState.IsValid) throw new VcpValidationException(modelState.Values.SelectMany(v => v.Errors).Select(e => e.ErrorMessage));
        }
    }
}

namespace Ixtetor.Vcp.AspNetCore.Mvc.Localization
{
    public class VcpMvcDataAnnotationsLocalizationOptions
    {
        public Dictionary<Assembly, Type> AssemblyResources { get; } = new();

        public void AddAssemblyResource(Type resourceType, params Assembly[] assemblies)
        {
            foreach (var assembly in assemblies) AssemblyResources[assembly] = resourceType;
        }
    }
}

namespace Ixtetor.Vcp.VirtualFileSystem
{
    public class VcpVirtualFileSystemOptions
    {
        public VirtualFileSetList FileSets { get; } = new();
    }

    public class VirtualFileSetList : List<IFileProvider>
    {
        /// <summary>The files embedded in the module's assembly, served at their project paths.</summary>
        public void AddEmbedded<TModule>() => Add(new ManifestEmbeddedFileProvider(typeof(TModule).Assembly));
    }
}

namespace Ixtetor.Vcp.Authorization.Permissions
{
    public static class VcpPermissions
    {
        public const string ClaimType = "permission";

        public static ApplicationMenuItem RequirePermissions(this ApplicationMenuItem item, params string[] permissionNames)
        {
            item.RequiredPermissionNames.AddRange(permissionNames);
            return item;
        }
    }

    /// <summary>A policy name that no one registered is a permission, granted by its claim.</summary>
    public class PermissionPolicyProvider(IOptions<AuthorizationOptions> options) : DefaultAuthorizationPolicyProvider(options)
    {
        public override async Task<AuthorizationPolicy?> GetPolicyAsync(string policyName) =>
            await base.GetPolicyAsync(policyName) ?? new AuthorizationPolicyBuilder().RequireClaim(VcpPermissions.ClaimType, policyName).Build();
    }

    /// <summary>
    /// Stand-in for sign-in: every request is the one user of the configuration's StandInUser section,
    /// granted each permission set to true under StandInUser:Permissions.
    /// </summary>
    public class StandInAuthenticationHandler(IOptionsMonitor<AuthenticationSchemeOptions> options, Microsoft.Extensions.Logging.ILoggerFactory logger,
        System.Text.Encodings.Web.UrlEncoder encoder, IConfiguration configuration) : AuthenticationHandler<AuthenticationSchemeOptions>(options, logger, encoder)
    {
        protected override Task<AuthenticateResult> HandleAuthenticateAsync()
        {
            var user = configuration.GetSection("StandInUser");
            var claims = user.GetSection("Permissions").GetChildren().Where(p => p.Get<bool>())
                .Select(p => new Claim(VcpPermissions.ClaimType, p.Key))
                .Append(new Claim(ClaimTypes.Name, user["Name"] ?? "admin"));
            return Task.FromResult(AuthenticateResult.Success(new AuthenticationTicket(new ClaimsPrincipal(new ClaimsIdentity(claims, Scheme.Name)), Scheme.Name)));
        }
    }
}

namespace Microsoft.AspNetCore.Authorization
{
    public static class VcpAuthorizationServiceExtensions
    {
        public static async Task<bool> IsGrantedAsync(this IAuthorizationService authorizationService, string policyName) =>
            (await authorizationService.AuthorizeAsync(new HttpContextAccessor().HttpContext!.User, policyName)).Succeeded;
    }
}

namespace Microsoft.Extensions.DependencyInjection
{
    public static class VcpMvcBuilderExtensions
    {
        public static IMvcBuilder AddApplicationPartIfNotExists(this IMvcBuilder builder, Assembly assembly) =>
            builder.PartManager.ApplicationParts.OfType<AssemblyPart>().Any(p => p.Assembly == assembly) ? builder : builder.AddApplicationPart(assembly);
    }
}

namespace Ixtetor.Vcp.UI.Navigation
{
    public class VcpNavigationOptions
    {
        public List<IMenuContributor> MenuContributors { get; } = new();
    }

    public interface IMenuContributor
    {
        Task ConfigureMenuAsync(MenuConfigurationContext context);
    }

    public class MenuConfigurationContext(ApplicationMenu menu, IServiceProvider serviceProvider)
    {
        public ApplicationMenu Menu { get; } = menu;
        public IStringLocalizer GetLocalizer<TResource>() => serviceProvider.GetRequiredService<IStringLocalizer<TResource>>();
    }

    public class ApplicationMenuItem(string name, string displayName, string? url = null, string? icon = null, int order = 1000)
    {
        public string Name { get; } = name;
        public string DisplayName { get; } = displayName;
        public string? Url { get; } = url;
        public string? Icon { get; } = icon;
        public int Order { get; } = order;
        public List<ApplicationMenuItem> Items { get; } = new();
        public List<string> RequiredPermissionNames { get; } = new();

        public ApplicationMenuItem AddItem(ApplicationMenuItem item)
        {
            Items.Add(item);
            return this;
        }
    }

    public class ApplicationMenu(string name) : ApplicationMenuItem(name, name)
    {
        public ApplicationMenuItem GetAdministration()
        {
            var administration = Items.FirstOrDefault(i => i.Name == "Administration");
            if (administration == null) AddItem(administration = new ApplicationMenuItem("Administration", "Administration", icon: "fa fa-wrench", order: 100000));
            return administration;
        }
    }

    /// <summary>Builds a menu from the contributors, keeping the items the user is granted and the groups left with items.</summary>
    public class MenuManager(IOptions<VcpNavigationOptions> options, IServiceProvider serviceProvider, IAuthorizationService authorizationService)
    {
        public async Task<ApplicationMenu> GetAsync(string name)
        {
            var menu = new ApplicationMenu(name);
            foreach (var contributor in options.Value.MenuContributors) await contributor.ConfigureMenuAsync(new MenuConfigurationContext(menu, serviceProvider));
            await FilterAsync(menu);
            return menu;
        }

        private async Task FilterAsync(ApplicationMenuItem parent)
        {
            foreach (var item in parent.Items.ToList())
            {
                var granted = true;
                foreach (var permission in item.RequiredPermissionNames) granted &= await authorizationService.IsGrantedAsync(permission);
                if (granted) await FilterAsync(item);
                if (!granted || item.Items.Count == 0 && item.Url is null or "#") parent.Items.Remove(item);
            }
        }
    }
}

namespace Ixtetor.Vcp.AspNetCore.Mvc.UI.Theme.Shared.PageToolbars
{
    public record PageToolbarButton(ILocalizableString Text, string? Icon, string? Name, string? Id, string? RequiredPolicyName);

    public class PageToolbar
    {
        public List<PageToolbarButton> Buttons { get; } = new();

        public void AddButton(ILocalizableString text, string? icon = null, string? name = null, string? id = null, string? requiredPolicyName = null) =>
            Buttons.Add(new PageToolbarButton(text, icon, name, id, requiredPolicyName));
    }

    /// <summary>The toolbar of each page, by its page model type.</summary>
    public class VcpPageToolbarOptions
    {
        public Dictionary<Type, PageToolbar> Toolbars { get; } = new();

        public void Configure<TPageModel>(Action<PageToolbar> configure)
        {
            if (!Toolbars.TryGetValue(typeof(TPageModel), out var toolbar)) Toolbars[typeof(TPageModel)] = toolbar = new PageToolbar();
            configure(toolbar);
        }
    }
}

namespace Ixtetor.Vcp.AspNetCore.Mvc.UI.Layout
{
    public interface IPageLayout
    {
        ContentLayout Content { get; }
    }

    public class PageLayout : IPageLayout
    {
        public ContentLayout Content { get; } = new();
    }

    public class ContentLayout
    {
        public string? Title { get; set; }
        public string? MenuItemName { get; set; }
        public BreadCrumb BreadCrumb { get; } = new();
    }

    public class BreadCrumb
    {
        public List<(string Text, string? Url)> Items { get; } = new();
        public void Add(string text, string? url = null) => Items.Add((text, url));
    }
}

namespace Ixtetor.Vcp.AspNetCore.Mvc.UI.Modal
{
    /// <summary>Marks a page that is opened as a modal.</summary>
    public interface IModal;
}

namespace Ixtetor.Vcp.AspNetCore.Mvc.UI.RazorPages
{
    public abstract class VcpPageModel : PageModel
    {
        public Type? LocalizationResourceType { get; set; }
        public Type? ObjectMapperContext { get; set; }
        public IStringLocalizer L => HttpContext.RequestServices.GetRequiredService<IStringLocalizerFactory>().Create(LocalizationResourceType ?? GetType());
        public IObjectMapper ObjectMapper => HttpContext.RequestServices.GetRequiredService<IObjectMapper>();

        protected NoContentResult NoContent() => new();
        protected void ValidateModel() => ModelState.ThrowIfInvalid();
    }
}

namespace Ixtetor.Vcp.AspNetCore.Mvc.UI.Theme.Shared
{
    /// <summary>Sets up MVC, sign-in, authorization and localization, and the request pipeline.</summary>
    public class VcpAspNetCoreMvcUiThemeSharedModule : VcpModule
    {
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            var services = context.Services;
            services.AddSingleton<IStringLocalizerFactory, JsonStringLocalizerFactory>();
            services.AddHttpContextAccessor();
            services.AddSingleton<IApplicationInfoAccessor, ApplicationInfoAccessor>();
            services.AddScoped<Layout.IPageLayout, Layout.PageLayout>();
            services.AddTransient<MenuManager>();
            services.AddAuthentication("StandIn").AddScheme<AuthenticationSchemeOptions, StandInAuthenticationHandler>("StandIn", null);
            services.AddSingleton<IAuthorizationPolicyProvider, PermissionPolicyProvider>();

            var localization = services.ExecutePreConfiguredActions(new VcpMvcDataAnnotationsLocalizationOptions());
            services.ExecutePreConfiguredActions(services
                .AddMvc(options => options.Filters.Add<VcpExceptionFilter>())
                .AddDataAnnotationsLocalization(options => options.DataAnnotationLocalizerProvider =
                    (type, factory) => factory.Create(localization.AssemblyResources.GetValueOrDefault(type.Assembly) ?? type))
                .AddApplicationPartIfNotExists(GetType().Assembly));

            Configure<VcpVirtualFileSystemOptions>(options => options.FileSets.AddEmbedded<VcpAspNetCoreMvcUiThemeSharedModule>());
        }

        public override void OnApplicationInitialization(ApplicationInitializationContext context)
        {
            var app = context.App;
            var fileSets = app.Services.GetRequiredService<IOptions<VcpVirtualFileSystemOptions>>().Value.FileSets;
            app.UseStaticFiles(new StaticFileOptions { FileProvider = new CompositeFileProvider(fileSets) });
            app.UseAuthentication();
            app.UseAuthorization();
            app.MapRazorPages();
            app.MapControllers();
        }
    }
}
