/*
 * Renders a page with one Syncfusion dropdown listing sample class entries and keeps the chosen
 * entry's ID in KlasseID. OnInitializedAsync fills Klasse before the first render, and
 * BuildRenderTree binds that list as the data source with two-way binding of the value.
 */
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BlazorApp.Pages.Teacher
{
    [Route("/Teacher/LBDemo")]
    public class LBDemo : ComponentBase
    {
        /// <summary>
        /// Stays null until the user picks an entry, so the dropdown first shows its placeholder.
        /// </summary>
        public string KlasseID;

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "control-section e-tab-section");
            __builder.OpenComponent<Syncfusion.Blazor.DropDowns.SfDropDownList<string, BlazorApp.Pages.Teacher.LBDemo.clKlasse>>(2);
            __builder.AddAttribute(3, "Placeholder", "Klasse");
            __builder.AddAttribute(4, "DataSource", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<BlazorApp.Pages.Teacher.LBDemo.clKlasse>?>(Klasse));
            __builder.AddAttribute(5, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string?>(KlasseID));
            // Writes each newly chosen value back into KlasseID; with Value and ValueExpression
            // this forms the two-way binding.
            __builder.AddAttribute(6, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string?>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string?>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => KlasseID = __value, KlasseID))));
            __builder.AddAttribute(7, "ValueExpression", (System.Linq.Expressions.Expression<System.Func<string?>>)(() => KlasseID));
            __builder.AddAttribute(8, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<Syncfusion.Blazor.DropDowns.DropDownListFieldSettings>(9);
                // These strings must match clKlasse's property names: ID becomes the stored value
                // and bezeichnung the shown text.
                __builder2.AddAttribute(10, "Value", "ID");
                __builder2.AddAttribute(11, "Text", "bezeichnung");
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.CloseElement();
        }
        /// <summary>
        /// Filled once during initialization and read at each render as the dropdown's data.
        /// </summary>
        public List<clKlasse> Klasse = new List<clKlasse>();
        protected override async Task OnInitializedAsync()
        {
            // Adds five entries; for example, i = 2 gives ID "2" and text "Bezeichnung 2". The
            // method never awaits, so the list is complete before the first render.
            for (int i = 0; i < 5; i++)
            {
                clKlasse ck = new clKlasse();
                ck.ID = i.ToString();
                ck.bezeichnung = "Bezeichnung " + i.ToString();
                Klasse.Add(ck);
            }
        }

        [Inject]
        private NavigationManager NavManager { get; set; }

        [Inject]
        private Blazored.SessionStorage.ISessionStorageService sessionStorage { get; set; }

        /// <summary>
        /// ID is a string to match the dropdown's string value type.
        /// </summary>
        public class clKlasse
        {
            public string ID { get; set; }
            public string bezeichnung { get; set; }
        }
    }
}
