// Stand-in for the Vcp framework's tag helpers: Bootstrap 5 markup for modals, tabs, inputs, cards,
// buttons and tables, and plain link and script tags for the bundles.
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.TagHelpers;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Razor.TagHelpers;

namespace Ixtetor.Vcp.AspNetCore.Mvc.UI.Bootstrap.TagHelpers
{
    public abstract class VcpTagHelper(string tagName, string cssClass) : TagHelper
    {
        public override void Process(TagHelperContext context, TagHelperOutput output)
        {
            output.TagName = tagName;
            output.TagMode = TagMode.StartTagAndEndTag;
            foreach (var name in cssClass.Split(' ')) output.AddClass(name, HtmlEncoder.Default);
        }
    }
}

namespace Ixtetor.Vcp.AspNetCore.Mvc.UI.Bootstrap.TagHelpers.Modal
{
    public enum VcpModalSize { Default, Small, Large, ExtraLarge }

    [Flags]
    public enum VcpModalButtons { None = 0, Save = 1, Cancel = 2 }

    /// <summary>The size and buttons are given as "Large", "VcpModalSize.Large" or "Save | Cancel".</summary>
    public static class VcpModalAttribute
    {
        public static TEnum Parse<TEnum>(string? value) where TEnum : struct, Enum => string.IsNullOrEmpty(value) ? default
            : Enum.Parse<TEnum>(string.Join(',', value.Split([',', '|', ' '], StringSplitOptions.RemoveEmptyEntries).Select(name => name.Split('.')[^1])));
    }

    public class VcpModalTagHelper() : VcpTagHelper("div", "modal fade")
    {
        public string? Size { get; set; }

        public override void Process(TagHelperContext context, TagHelperOutput output)
        {
            base.Process(context, output);
            var size = VcpModalAttribute.Parse<VcpModalSize>(Size) switch { VcpModalSize.Small => "sm", VcpModalSize.Large => "lg", VcpModalSize.ExtraLarge => "xl", _ => "" };
            output.Attributes.SetAttribute("tabindex", "-1");
            output.PreContent.AppendHtml($"<div class=\"modal-dialog modal-dialog-scrollable modal-{size}\"><div class=\"modal-content\">");
            output.PostContent.AppendHtml("</div></div>");
        }
    }

    public class VcpModalHeaderTagHelper() : VcpTagHelper("div", "modal-header")
    {
        public string? Title { get; set; }

        public override void Process(TagHelperContext context, TagHelperOutput output)
        {
            base.Process(context, output);
            output.PreContent.AppendHtml("<h5 class=\"modal-title\">").Append(Title ?? "").AppendHtml("</h5>");
            output.PostContent.AppendHtml("<button type=\"button\" class=\"btn-close\" data-bs-dismiss=\"modal\"></button>");
        }
    }

    public class VcpModalBodyTagHelper() : VcpTagHelper("div", "modal-body");

    public class VcpModalFooterTagHelper() : VcpTagHelper("div", "modal-footer")
    {
        public string? Buttons { get; set; }

        public override void Process(TagHelperContext context, TagHelperOutput output)
        {
            base.Process(context, output);
            var buttons = VcpModalAttribute.Parse<VcpModalButtons>(Buttons);
            if (buttons.HasFlag(VcpModalButtons.Cancel)) output.PostContent.AppendHtml("<button type=\"button\" class=\"btn btn-secondary\" data-bs-dismiss=\"modal\">Cancel</button>");
            if (buttons.HasFlag(VcpModalButtons.Save)) output.PostContent.AppendHtml("<button type=\"submit\" class=\"btn btn-primary\"><i class=\"fa fa-check\"></i> Save</button>");
        }
    }
}

namespace Ixtetor.Vcp.AspNetCore.Mvc.UI.Bootstrap.TagHelpers.Tab
{
    public class VcpTabsTagHelper() : VcpTagHelper("div", "mb-3")
    {
        public override async Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            var tabs = new List<(string Id, string Title)>();
            context.Items[typeof(VcpTabsTagHelper)] = tabs;
            var panes = await output.GetChildContentAsync();
            Process(context, output);
            output.Content.AppendHtml("<ul class=\"nav nav-tabs mb-3\">");
            foreach (var (id, title) in tabs)
            {
                output.Content.AppendHtml($"<li class=\"nav-item\"><a class=\"nav-link{(id == tabs[0].Id ? " active" : "")}\" data-bs-toggle=\"tab\" href=\"#{id}\">").Append(title).AppendHtml("</a></li>");
            }
            output.Content.AppendHtml("</ul><div class=\"tab-content\">").AppendHtml(panes).AppendHtml("</div>");
        }
    }

    public class VcpTabTagHelper() : VcpTagHelper("div", "tab-pane fade")
    {
        public string? Title { get; set; }
        public string? Id { get; set; }

        public override void Process(TagHelperContext context, TagHelperOutput output)
        {
            var tabs = (List<(string Id, string Title)>)context.Items[typeof(VcpTabsTagHelper)];
            tabs.Add((Id ?? "tab-" + context.UniqueId, Title ?? ""));
            base.Process(context, output);
            output.Attributes.SetAttribute("id", tabs[^1].Id);
            if (tabs.Count == 1) output.AddClass("show", HtmlEncoder.Default);
            if (tabs.Count == 1) output.AddClass("active", HtmlEncoder.Default);
        }
    }
}

namespace Ixtetor.Vcp.AspNetCore.Mvc.UI.Bootstrap.TagHelpers.Form
{
    /// <summary>A labelled input for a model property: a checkbox for a bool, a text box otherwise.</summary>
    [HtmlTargetElement("vcp-input", TagStructure = TagStructure.WithoutEndTag)]
    public class VcpInputTagHelper(IHtmlGenerator generator) : TagHelper
    {
        [HtmlAttributeName("asp-for")]
        public ModelExpression For { get; set; }

        public string? Label { get; set; }

        [ViewContext, HtmlAttributeNotBound]
        public ViewContext ViewContext { get; set; }

        public override void Process(TagHelperContext context, TagHelperOutput output)
        {
            var isCheckBox = For.ModelExplorer.ModelType == typeof(bool);
            var input = new TagHelperOutput("input", new() { { "class", isCheckBox ? "form-check-input" : "form-control" } },
                (_, _) => Task.FromResult<TagHelperContent>(new DefaultTagHelperContent())) { TagMode = TagMode.SelfClosing };
            new InputTagHelper(generator) { For = For, ViewContext = ViewContext }.Process(context, input);
            var label = new TagBuilder("label");
            label.AddCssClass(isCheckBox ? "form-check-label" : "form-label");
            label.Attributes["for"] = input.Attributes["id"].Value.ToString();
            label.InnerHtml.Append(Label ?? For.Name);

            output.TagName = "div";
            output.TagMode = TagMode.StartTagAndEndTag;
            output.Attributes.SetAttribute("class", isCheckBox ? "form-check mb-3" : "mb-3");
            output.Content.AppendHtml(isCheckBox ? input : label).AppendHtml(isCheckBox ? label : input)
                .AppendHtml(generator.GenerateValidationMessage(ViewContext, For.ModelExplorer, For.Name, null, null, new { @class = "text-danger" }));
        }
    }
}

namespace Ixtetor.Vcp.AspNetCore.Mvc.UI.Bootstrap.TagHelpers.Card
{
    public class VcpCardTagHelper() : VcpTagHelper("div", "card mb-4");
    public class VcpCardHeaderTagHelper() : VcpTagHelper("div", "card-header");
    public class VcpCardBodyTagHelper() : VcpTagHelper("div", "card-body");
}

namespace Ixtetor.Vcp.AspNetCore.Mvc.UI.Bootstrap.TagHelpers.Button
{
    public class VcpButtonTagHelper() : VcpTagHelper("button", "btn")
    {
        /// <summary>Primary, Outline_Primary, ...: the Bootstrap button style.</summary>
        public string ButtonType { get; set; } = "Primary";
        public string? Icon { get; set; }
        public string? Text { get; set; }

        public override void Process(TagHelperContext context, TagHelperOutput output)
        {
            base.Process(context, output);
            output.AddClass("btn-" + ButtonType.ToLowerInvariant().Replace('_', '-'), HtmlEncoder.Default);
            output.Attributes.SetAttribute("type", "button");
            output.Content.AppendHtml($"<i class=\"fa fa-{Icon}\"></i> ").Append(Text ?? "");
        }
    }
}

namespace Ixtetor.Vcp.AspNetCore.Mvc.UI.Bootstrap.TagHelpers.Table
{
    public class VcpTableTagHelper() : VcpTagHelper("table", "table table-hover align-middle")
    {
        public bool StripedRows { get; set; }

        public override void Process(TagHelperContext context, TagHelperOutput output)
        {
            base.Process(context, output);
            if (StripedRows) output.AddClass("table-striped", HtmlEncoder.Default);
        }
    }
}

namespace Ixtetor.Vcp.AspNetCore.Mvc.UI.Bundling.TagHelpers
{
    [HtmlTargetElement("vcp-style-bundle")]
    [HtmlTargetElement("vcp-script-bundle")]
    public class VcpBundleTagHelper : TagHelper
    {
        public override void Process(TagHelperContext context, TagHelperOutput output) => output.TagName = null;
    }

    [HtmlTargetElement("vcp-style", TagStructure = TagStructure.WithoutEndTag)]
    [HtmlTargetElement("vcp-script", TagStructure = TagStructure.WithoutEndTag)]
    public class VcpBundleFileTagHelper : TagHelper
    {
        public string Src { get; set; } = "";

        public override void Process(TagHelperContext context, TagHelperOutput output)
        {
            output.TagName = null;
            var src = HtmlEncoder.Default.Encode(Src);
            output.Content.SetHtmlContent(context.TagName == "vcp-style" ? $"<link rel=\"stylesheet\" href=\"{src}\" />" : $"<script src=\"{src}\"></script>");
        }
    }
}
