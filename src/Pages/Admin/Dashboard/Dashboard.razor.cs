/*
 * Renders only a style element that sets icon glyphs, a small icon font size and 24 by 24 pixel
 * buttons for administrators at /Admin/Dashboard.
 */
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using BWPMModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
namespace BlazorApp.Pages.Admin.Dashboard
{
    /// <summary>
    /// Page only injects a style block for grid icons and button sizes; the navigation manager is
    /// not used.
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize(Roles = "Administrators")]
    [Microsoft.AspNetCore.Components.Route("/Admin/Dashboard")]
    public class Dashboard : ComponentBase
    {
        [Inject]
        private NavigationManager NavManager { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A style element applies to the whole document while this page is shown, so these
            // rules also reach grids and buttons of any component on it. .e-pager is hidden, and
            // .btn loses its rounded corners.
            builder.AddMarkupContent(0, @"<style>
    .e-icons {
        font-size: 10px;
    }

    .e-search:before {
        content: '\e993';
    }

    .e-upload:before {
        content: '\e725';
    }

    .e-companylist:before {
        content: '\e71f';
    }

    .e-font:before {
        content: '\e34c';
    }

    .e-plus-icon::before {
        content: '\e78f';
    }

    .e-pager {
        display: none;
    }

    .btn {
        border-radius: 0;
        height: 24px;
        width: 24px;
    }

    .e-copy::before {
        content: '\e77b';
    }

    .e-btn.e-icon-btn {
        padding: initial;
    }
</style>");
        }
    }
}
