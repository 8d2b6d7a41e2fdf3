/*
 * Builds the application shell: a header with a sidebar toggle and a theme picker, a body that
 * hosts the routed page, a navigation sidebar that depends on the user's role, and a footer.
 * OnInitialized runs first. It reads the request's User-Agent to decide whether the layout starts
 * collapsed, loads the three role menus from MenuService and sets the thread culture. Each render
 * reads the shared ThemeState to choose a stylesheet. Choosing a theme writes ThemeState and then
 * navigates to the current address. The toggle flips the sidebar and body flags together so they
 * stay opposite.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Http;
using Radzen;
using Radzen.Blazor;
using Blazored.SessionStorage;
using BlazorApp.Models;
using Microsoft.JSInterop;

namespace BlazorApp.Shared
{
    /// <summary>
    /// Layout component. The router hands each page in through the inherited Body fragment, which
    /// BuildRenderTree places inside the "main" content container.
    /// </summary>
    public class MainLayout : LayoutComponentBase
    {
        /// <summary>
        /// Starts open. The toggle keeps it the inverse of bodyExpanded, and OnInitialized sets it
        /// to false for the matching user agents.
        /// </summary>
        bool sidebarExpanded = true;
        /// <summary>
        /// Meant to be the inverse of sidebarExpanded: the body widens when the sidebar closes. It
        /// starts false to match the open sidebar.
        /// </summary>
        bool bodyExpanded = false;

        /// <summary>
        /// Set by the component reference capture once the sidebar has been created, so it is null
        /// before the first render completes.
        /// </summary>
        Radzen.Blazor.RadzenSidebar sidebar0;
        Radzen.Blazor.RadzenBody body0;

        /// <summary>
        /// Options for the theme dropdown. The array is typed dynamic over an anonymous type, so
        /// the dropdown finds the fields only by the names given in TextProperty and ValueProperty.
        /// Renaming Text or Value here means changing those attributes too. A Value plus ".css"
        /// becomes the stylesheet name: "dark" gives _content/Radzen.Blazor/css/dark.css.
        /// </summary>
        dynamic themes = new[]
        {
            new {Text = "Default", Value = "default"},
            new {Text = "Dark", Value = "dark"},
            new {Text = "Software", Value = "software"},
            new {Text = "Humanistic", Value = "humanistic"},
            new {Text = "Fluent", Value = "fluent" }
        };

public Task<AuthenticationState> authenticationStateTask { get; set; }

/// <summary>
/// Emits the whole layout as render-tree frames. The integer in each call is a sequence number that
/// Blazor's diff uses to match frames between renders, so each one must stay a fixed literal.
/// Numbers inside foreach loops repeat on every iteration, which the diff expects. Nesting follows
/// the Open/Close pairs, so any element or component added must be closed before its parent closes.
/// </summary>
protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)

       
           {
            // The default theme emits no link element. Any other theme adds one: "fluent" yields
            // "fluent.css" and a stylesheet link to _content/Radzen.Blazor/css/fluent.css. Theme
            // is read on every render, so a new theme appears only after the layout renders again.
            if (Theme != "default.css")

                   {
                // The link is emitted ahead of all other content, so it becomes the layout's first
                // frame whenever a theme other than the default is active.
                __builder.OpenElement(0, "link");
                __builder.AddAttribute(1, "href", ("_content/Radzen.Blazor/css/" + Theme));
                __builder.AddAttribute(2, "rel", "stylesheet");
                __builder.CloseElement();

            }
            // Hosts for Radzen dialogs, notifications, tooltips and context menus. Radzen's
            // services display their content through these, so each is placed once here in the
            // layout that wraps every page.
            __builder.OpenComponent<Radzen.Blazor.RadzenDialog>(3);
            __builder.CloseComponent();

            __builder.AddMarkupContent(4, "\r\n");
            __builder.OpenComponent<Radzen.Blazor.RadzenNotification>(5);
            __builder.CloseComponent();

            __builder.AddMarkupContent(6, "\r\n");
            __builder.OpenComponent<Radzen.Blazor.RadzenTooltip>(7);
            __builder.CloseComponent();

            __builder.AddMarkupContent(8, "\r\n");
            __builder.OpenComponent<Radzen.Blazor.RadzenContextMenu>(9);
            __builder.CloseComponent();

            __builder.AddMarkupContent(10, "\r\n\r\n");
            // Header: the left half holds the sidebar toggle and the application title, and the
            // right half holds the theme picker.
            __builder.OpenComponent<Radzen.Blazor.RadzenHeader>(11);
            __builder.AddAttribute(12, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>

                {
                    __builder2.OpenElement(13, "div");
                    __builder2.AddAttribute(14, "class", "row justify-content-start align-items-center");
                    __builder2.OpenElement(15, "div");
                    __builder2.AddAttribute(16, "class", "col-6 d-flex align-items-center");
                    __builder2.OpenComponent<Radzen.Blazor.RadzenSidebarToggle>(17);
                    // One handler flips both flags so the sidebar and body keep opposite states.
                    // Creating the callback against this component makes the layout render again
                    // after the click.
                    __builder2.AddAttribute(18, "Click", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.EventArgs>(this, args => {sidebarExpanded = !sidebarExpanded;bodyExpanded = !bodyExpanded;}));
                    __builder2.CloseComponent();

                    __builder2.AddMarkupContent(19, "\r\n                ");
                    __builder2.OpenComponent<Radzen.Blazor.RadzenLabel>(20);
                    __builder2.AddAttribute(21, "Text", "Berufwahl-Parcours-Manager");
                    __builder2.CloseComponent();

                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(22, "\r\n            ");
                    __builder2.OpenElement(23, "div");
                    __builder2.AddAttribute(24, "class", "col-6 d-flex align-items-center justify-content-end");
                    __builder2.AddMarkupContent(25, "<label class=\"d-none d-sm-inline-block\" style=\"margin-left: 1rem\">Ansicht:</label>\r\n                ");
                    // The theme picker is bound one way. Value shows ThemeState.CurrentTheme, and
                    // Change passes the selected item's Value string to ChangeTheme, which updates
                    // the state. Nothing here writes Value back directly.
                    __builder2.OpenComponent<Radzen.Blazor.RadzenDropDown<string>>(26);
                    __builder2.AddAttribute(27, "style", "margin:0 .5rem");
                    __builder2.AddAttribute(28, "TextProperty", "Text");
                    __builder2.AddAttribute(29, "ValueProperty", "Value");
                    // The dropdown enumerates themes as an IEnumerable and reads each item through
                    // the property names set above.
                    __builder2.AddAttribute(30, "Data", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.IEnumerable>(themes));
                    __builder2.AddAttribute(31, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(this.ThemeState.CurrentTheme));
                    __builder2.AddAttribute(32, "Change", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<object>(this, ChangeTheme));
                    __builder2.CloseComponent();

                    __builder2.CloseElement();
                    __builder2.CloseElement();
                }
            ));
            __builder.CloseComponent();

            __builder.AddMarkupContent(33, "\r\n");
            // A full-width wrapper for the body. RadzenBody's Expanded is two-way bound: any
            // change it reports through ExpandedChanged is stored in bodyExpanded and causes a
            // re-render.
            __builder.OpenElement(34, "div");
            __builder.AddAttribute(35, "style", "width:100%");
            __builder.OpenComponent<Radzen.Blazor.RadzenBody>(36);
            __builder.AddAttribute(37, "Expanded", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(bodyExpanded));
            __builder.AddAttribute(38, "ExpandedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => bodyExpanded = __value, bodyExpanded)));
            __builder.AddAttribute(39, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>

                {
                    // The content container named "main" wraps Body, so whatever page the router
                    // selects is drawn here.
                    __builder2.OpenComponent<Radzen.Blazor.RadzenContentContainer>(40);
                    __builder2.AddAttribute(41, "Name", "main");
                    __builder2.AddAttribute(42, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>

                        {
                            __builder3.AddContent(43, Body);
                        }
                    ));
                    __builder2.CloseComponent();

                }
            ));
            // Stores the RadzenBody instance in body0 once it exists. The capture is registered
            // inside the component's frame, before CloseComponent.
            __builder.AddComponentReferenceCapture(44, (__value) => {
                body0 = (Radzen.Blazor.RadzenBody)__value;
            }
            );
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(45, "\r\n\r\n");
            // The sidebar's Expanded is two-way bound to sidebarExpanded. Its content is one panel
            // menu built from four AuthorizeView blocks: three keyed to roles and one for users
            // who are not signed in.
            __builder.OpenComponent<Radzen.Blazor.RadzenSidebar>(46);
            __builder.AddAttribute(47, "Expanded", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(sidebarExpanded));
            __builder.AddAttribute(48, "ExpandedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => sidebarExpanded = __value, sidebarExpanded)));
            __builder.AddAttribute(49, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>

                {
                    // The four blocks are rendered in order (Firma, Lehrer, Administrators,
                    // signed-out), so a user who qualifies for several sees their items stacked in
                    // that order.
                    __builder2.OpenComponent<Radzen.Blazor.RadzenPanelMenu>(50);
                    __builder2.AddAttribute(51, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>

                        {
                            // Only users in the "Firma" role see this block. A user who holds more
                            // than one of the checked roles sees each matching menu, each ending
                            // with its own logout entry.
                            __builder3.OpenComponent<Microsoft.AspNetCore.Components.Authorization.AuthorizeView>(52);
                            __builder3.AddAttribute(53, "Roles", "Firma");
                            __builder3.AddAttribute(54, "Authorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) =>

                                (__builder4) =>
                                {
                                    // Top-level entries carry Name, Path, Icon and a two-way
                                    // Expanded flag. The tree is drawn to at most three levels:
                                    // entries, their children and those children's children.
                                    // Anything deeper is not emitted.
                                    foreach (MenuItem mentry in CompanyMenu)
                                    {
                                        __builder4.OpenComponent<Radzen.Blazor.RadzenPanelMenuItem>(55);
                                        __builder4.AddAttribute(56, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(mentry.Name));
                                        __builder4.AddAttribute(57, "Path", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(mentry.Path));
                                        __builder4.AddAttribute(58, "Icon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(mentry.Icon));
                                        __builder4.AddAttribute(59, "Expanded", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(mentry.Expanded));
                                        // The expanded state is written back into the MenuItem
                                        // object itself, so an opened entry stays open across
                                        // re-renders as long as the same MenuItem instance is
                                        // iterated.
                                        __builder4.AddAttribute(60, "ExpandedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => mentry.Expanded = __value, mentry.Expanded)));
                                        __builder4.AddAttribute(61, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>

                                            {
                                                // Null Children skips the loop, so the entry renders
                                                // as a plain link with no sub-items. An empty list
                                                // has the same visual result.
                                                if (mentry.Children != null)
                                                    foreach (MenuItem child in mentry.Children)
                                                    {
                                                        // A child with its own Children becomes an
                                                        // expandable group with no Path, so clicking it only
                                                        // opens or closes it rather than navigating.
                                                        if (child.Children != null)
                                                        {
                                                            __builder5.OpenComponent<Radzen.Blazor.RadzenPanelMenuItem>(62);
                                                            __builder5.AddAttribute(63, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(child.Name));
                                                            __builder5.AddAttribute(64, "Icon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(child.Icon));
                                                            __builder5.AddAttribute(65, "Expanded", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(child.Expanded));
                                                            __builder5.AddAttribute(66, "ExpandedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => child.Expanded = __value, child.Expanded)));
                                                            // The group's ChildContent holds the third level. It
                                                            // runs only on this branch, where child.Children is
                                                            // known to be non-null.
                                                            __builder5.AddAttribute(67, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                                                            
                                                                {
                                                                    // Third-level items get only Name and Path. They
                                                                    // carry no icon and no expansion state, and their
                                                                    // own Children lists are ignored.
                                                                    foreach (MenuItem childchild in child.Children)
                                                                    {
                                                                        __builder6.OpenComponent<Radzen.Blazor.RadzenPanelMenuItem>(68);
                                                                        __builder6.AddAttribute(69, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(childchild.Name));
                                                                        __builder6.AddAttribute(70, "Path", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(childchild.Path));
                                                                        __builder6.CloseComponent();

                                                                    }

                                                                }
                                                            ));
                                                            __builder5.CloseComponent();

                                                        }
                                                        else
                                                        {
                                                            // A leaf child becomes a navigating link with Name,
                                                            // Path and Icon and has no expansion state.
                                                            __builder5.OpenComponent<Radzen.Blazor.RadzenPanelMenuItem>(71);
                                                            __builder5.AddAttribute(72, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(child.Name));
                                                            __builder5.AddAttribute(73, "Path", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(child.Path));
                                                            __builder5.AddAttribute(74, "Icon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(child.Icon));
                                                            __builder5.CloseComponent();

                                                        }

                                                    }
                                            }
                                        ));
                                        __builder4.CloseComponent();

                                    }
                                    // A logout entry is appended after the role's menu items, even
                                    // when the menu is empty. It points at the identity logout
                                    // page.
                                    __builder4.OpenComponent<Radzen.Blazor.RadzenPanelMenuItem>(75);
                                    __builder4.AddAttribute(76, "Text", "Abmelden");
                                    __builder4.AddAttribute(77, "Path", "/identity/account/logout");
                                    __builder4.AddAttribute(78, "Icon", "");
                                    __builder4.CloseComponent();

                                }
                            ));
                            // An empty fragment, so users without the role see nothing from this
                            // block.
                            __builder3.AddAttribute(79, "NotAuthorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => (__builder4) =>
                            {
                            }));
                            __builder3.CloseComponent();

                            __builder3.AddMarkupContent(80, "\r\n            ");
                            // The same three-level rendering as the "Firma" block, shown to the
                            // "Lehrer" role and fed from TeacherMenu.
                            __builder3.OpenComponent<Microsoft.AspNetCore.Components.Authorization.AuthorizeView>(81);
                            __builder3.AddAttribute(82, "Roles", "Lehrer");
                            __builder3.AddAttribute(83, "Authorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) =>

                                (__builder4) =>
                                {
                                    // Iterates TeacherMenu. If it was left null in OnInitialized,
                                    // the foreach throws a NullReferenceException during render.
                                    foreach (MenuItem mentry in TeacherMenu)
                                    {
                                        __builder4.OpenComponent<Radzen.Blazor.RadzenPanelMenuItem>(84);
                                        __builder4.AddAttribute(85, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(mentry.Name));
                                        __builder4.AddAttribute(86, "Path", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(mentry.Path));
                                        __builder4.AddAttribute(87, "Icon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(mentry.Icon));
                                        __builder4.AddAttribute(88, "Expanded", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(mentry.Expanded));
                                        __builder4.AddAttribute(89, "ExpandedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => mentry.Expanded = __value, mentry.Expanded)));
                                        __builder4.AddAttribute(90, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>

                                            {
                                                if (mentry.Children != null)
                                                    foreach (MenuItem child in mentry.Children)
                                                    {
                                                        if (child.Children != null)
                                                        {
                                                            __builder5.OpenComponent<Radzen.Blazor.RadzenPanelMenuItem>(91);
                                                            __builder5.AddAttribute(92, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(child.Name));
                                                            __builder5.AddAttribute(93, "Icon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(child.Icon));
                                                            __builder5.AddAttribute(94, "Expanded", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(child.Expanded));
                                                            __builder5.AddAttribute(95, "ExpandedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => child.Expanded = __value, child.Expanded)));
                                                            __builder5.AddAttribute(96, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                                                            
                                                                {
                                                                    foreach (MenuItem childchild in child.Children)
                                                                    {
                                                                        __builder6.OpenComponent<Radzen.Blazor.RadzenPanelMenuItem>(97);
                                                                        __builder6.AddAttribute(98, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(childchild.Name));
                                                                        __builder6.AddAttribute(99, "Path", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(childchild.Path));
                                                                        __builder6.CloseComponent();

                                                                    }

                                                                }
                                                            ));
                                                            __builder5.CloseComponent();

                                                        }
                                                        else
                                                        {
                                                            __builder5.OpenComponent<Radzen.Blazor.RadzenPanelMenuItem>(100);
                                                            __builder5.AddAttribute(101, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(child.Name));
                                                            __builder5.AddAttribute(102, "Path", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(child.Path));
                                                            __builder5.AddAttribute(103, "Icon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(child.Icon));
                                                            __builder5.CloseComponent();

                                                        }

                                                    }
                                            }
                                        ));
                                        __builder4.CloseComponent();

                                    }
                                    __builder4.OpenComponent<Radzen.Blazor.RadzenPanelMenuItem>(104);
                                    __builder4.AddAttribute(105, "Text", "Abmelden");
                                    __builder4.AddAttribute(106, "Path", "/identity/account/logout");
                                    __builder4.AddAttribute(107, "Icon", "");
                                    __builder4.CloseComponent();

                                }
                            ));
                            __builder3.AddAttribute(108, "NotAuthorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => (__builder4) =>
                            {
                            }));
                            __builder3.CloseComponent();

                            __builder3.AddMarkupContent(109, "\r\n            ");
                            // The same rendering again for the "Administrators" role, fed from
                            // AdminMenu. This block sets no NotAuthorized fragment, and
                            // AuthorizeView then renders nothing for users outside the role.
                            __builder3.OpenComponent<Microsoft.AspNetCore.Components.Authorization.AuthorizeView>(110);
                            __builder3.AddAttribute(111, "Roles", "Administrators");
                            __builder3.AddAttribute(112, "Authorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) =>

                                (__builder4) =>
                                {
                                    foreach (MenuItem mentry in AdminMenu)
                                    {
                                        __builder4.OpenComponent<Radzen.Blazor.RadzenPanelMenuItem>(113);
                                        __builder4.AddAttribute(114, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(mentry.Name));
                                        __builder4.AddAttribute(115, "Path", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(mentry.Path));
                                        __builder4.AddAttribute(116, "Icon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(mentry.Icon));
                                        __builder4.AddAttribute(117, "Expanded", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(mentry.Expanded));
                                        __builder4.AddAttribute(118, "ExpandedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => mentry.Expanded = __value, mentry.Expanded)));
                                        __builder4.AddAttribute(119, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>

                                            {
                                                if (mentry.Children != null)
                                                    foreach (MenuItem child in mentry.Children)
                                                    {
                                                        if (child.Children != null)
                                                        {
                                                            __builder5.OpenComponent<Radzen.Blazor.RadzenPanelMenuItem>(120);
                                                            __builder5.AddAttribute(121, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(child.Name));
                                                            __builder5.AddAttribute(122, "Icon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(child.Icon));
                                                            __builder5.AddAttribute(123, "Expanded", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(child.Expanded));
                                                            __builder5.AddAttribute(124, "ExpandedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => child.Expanded = __value, child.Expanded)));
                                                            __builder5.AddAttribute(125, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                                                            
                                                                {
                                                                    foreach (MenuItem childchild in child.Children)
                                                                    {
                                                                        __builder6.OpenComponent<Radzen.Blazor.RadzenPanelMenuItem>(126);
                                                                        __builder6.AddAttribute(127, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(childchild.Name));
                                                                        __builder6.AddAttribute(128, "Path", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(childchild.Path));
                                                                        __builder6.CloseComponent();

                                                                    }

                                                                }
                                                            ));
                                                            __builder5.CloseComponent();

                                                        }
                                                        else
                                                        {
                                                            __builder5.OpenComponent<Radzen.Blazor.RadzenPanelMenuItem>(129);
                                                            __builder5.AddAttribute(130, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(child.Name));
                                                            __builder5.AddAttribute(131, "Path", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(child.Path));
                                                            __builder5.AddAttribute(132, "Icon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(child.Icon));
                                                            __builder5.CloseComponent();

                                                        }

                                                    }
                                            }
                                        ));
                                        __builder4.CloseComponent();

                                    }
                                    __builder4.OpenComponent<Radzen.Blazor.RadzenPanelMenuItem>(133);
                                    __builder4.AddAttribute(134, "Text", "Abmelden");
                                    __builder4.AddAttribute(135, "Path", "/identity/account/logout");
                                    __builder4.AddAttribute(136, "Icon", "");
                                    __builder4.CloseComponent();

                                }
                            ));
                            __builder3.CloseComponent();

                            __builder3.AddMarkupContent(137, "\r\n            ");
                            // No Roles are set, so this view checks only whether the user is
                            // authenticated. It supplies only NotAuthorized, so signed-in users
                            // see nothing from it.
                            __builder3.OpenComponent<Microsoft.AspNetCore.Components.Authorization.AuthorizeView>(138);
                            __builder3.AddAttribute(139, "NotAuthorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) =>

                                (__builder4) =>
                                {
                                    // Users who are not signed in get the login page plus two
                                    // registration pages: one for companies and one for teachers,
                                    // as the paths show.
                                    __builder4.OpenComponent<Radzen.Blazor.RadzenPanelMenuItem>(140);
                                    __builder4.AddAttribute(141, "Text", "Anmelden");
                                    __builder4.AddAttribute(142, "Path", "/identity/account/login");
                                    __builder4.AddAttribute(143, "Icon", "");
                                    __builder4.CloseComponent();

                                    __builder4.AddMarkupContent(144, "\r\n                    ");
                                    __builder4.OpenComponent<Radzen.Blazor.RadzenPanelMenuItem>(145);
                                    __builder4.AddAttribute(146, "Text", "Registrierung Firma");
                                    __builder4.AddAttribute(147, "Path", "/identity/account/registercompany");
                                    __builder4.AddAttribute(148, "Icon", "");
                                    __builder4.CloseComponent();

                                    __builder4.AddMarkupContent(149, "\r\n                    ");
                                    __builder4.OpenComponent<Radzen.Blazor.RadzenPanelMenuItem>(150);
                                    __builder4.AddAttribute(151, "Text", "Registrierung Lehrer");
                                    __builder4.AddAttribute(152, "Path", "/identity/account/registerteacher");
                                    __builder4.AddAttribute(153, "Icon", "");
                                    __builder4.CloseComponent();

                                }
                            ));
                            __builder3.CloseComponent();

                        }
                    ));
                    __builder2.CloseComponent();

                }
            ));
            // Stores the RadzenSidebar instance in sidebar0 once it exists. This happens after the
            // first render, not during OnInitialized.
            __builder.AddComponentReferenceCapture(154, (__value) => {
                sidebar0 = (Radzen.Blazor.RadzenSidebar)__value;
            }
            );
            __builder.CloseComponent();

            __builder.AddMarkupContent(155, "\r\n");
            __builder.OpenComponent<Radzen.Blazor.RadzenFooter>(156);
            __builder.AddAttribute(157, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>

                {
                    __builder2.OpenComponent<Radzen.Blazor.RadzenLabel>(158);
                    __builder2.AddAttribute(159, "Text", "Copyright ©");
                    __builder2.CloseComponent();

                    __builder2.AddMarkupContent(160, "\r\n        ");
                    __builder2.OpenComponent<Radzen.Blazor.RadzenLink>(161);
                    __builder2.AddAttribute(162, "Text", "Musterfirma Consulting");
                    __builder2.AddAttribute(163, "Path", "https://www.musterfirma.example");
                    __builder2.AddAttribute(164, "Target", "_blank");
                    __builder2.AddAttribute(165, "Style", "margin-center:5px;vertical-align:bottom;");
                    __builder2.CloseComponent();

                }
            ));
            __builder.CloseComponent();

        }

        /// <summary>
        /// Derives the stylesheet file name from the shared theme: CurrentTheme "software" gives
        /// "software.css". BuildRenderTree compares it against "default.css" and appends it to the
        /// Radzen CSS path.
        /// </summary>
        string Theme
        {
            get
            {
                return $"{this.ThemeState.CurrentTheme}.css";
            }
        }

        [Inject]
        ISessionStorageService sessionStorage { get; set; }

        /// <summary>
        /// Used only in OnInitialized, to read the User-Agent header. HttpContext can be null when
        /// no HTTP request is behind the component, which is why the code checks it before use.
        /// </summary>
        [Inject]
        IHttpContextAccessor httpContextAccessor { get; set; }

        [Inject]
        IJSRuntime JSRuntime { get; set; }

        /// <summary>
        /// Used by ChangeTheme to resolve the current address and navigate to it again.
        /// </summary>
        [Inject]
        NavigationManager UriHelper { get; set; }

        /// <summary>
        /// The source of the three role menus, read once in OnInitialized.
        /// </summary>
        [Inject]
        MenuService MenuService { get; set; }

        [Inject]
        ExampleService ExampleService { get; set; }

        /// <summary>
        /// Shared theme holder. Theme and the dropdown read CurrentTheme, and ChangeTheme writes
        /// it.
        /// </summary>
        [Inject]
        ThemeState ThemeState { get; set; }

        /// <summary>
        /// Menu trees per role. They are assigned in OnInitialized, which runs before the first
        /// render, and then iterated by every render of the sidebar.
        /// </summary>
        IEnumerable<MenuItem> AdminMenu;
        IEnumerable<MenuItem> CompanyMenu;
        IEnumerable<MenuItem> TeacherMenu;
        /// <summary>
        /// Runs once per layout instance, before the first render, so the flags and menus set here
        /// are what that render uses. It also sets the current thread's culture to en-US, so
        /// formatting on that thread follows US conventions (for example 1,234.5) whatever the
        /// server's culture is.
        /// </summary>
        protected override void OnInitialized()
        {
            // Each link of the chain is checked in turn. With no request available, the defaults
            // remain: sidebar open, body not expanded.
            if (httpContextAccessor != null && httpContextAccessor.HttpContext != null && httpContextAccessor.HttpContext.Request != null)
            {
                if (httpContextAccessor.HttpContext.Request.Headers.ContainsKey("User-Agent"))
                {
                    var userAgent = httpContextAccessor.HttpContext.Request.Headers["User-Agent"].FirstOrDefault();
                    if (!string.IsNullOrEmpty(userAgent))
                    {
                        // A case-sensitive substring test. A User-Agent containing "iPhone",
                        // "Android" or "Googlebot" starts with the sidebar collapsed and the body
                        // expanded, while "android" in lower case does not match and keeps the
                        // defaults.
                        if (userAgent.Contains("iPhone") || userAgent.Contains("Android") || userAgent.Contains("Googlebot"))
                        {
                            sidebarExpanded = false;
                            bodyExpanded = true;
                        }
                    }
                }
            }
            
            // The menus are fetched once per layout instance. The render loops iterate whatever
            // these three MenuService properties returned at this point.
            AdminMenu = MenuService.MenuAdmin;
            CompanyMenu = MenuService.MenuComapny;
            TeacherMenu = MenuService.MenuTeacher;

            // Set US locale
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
        }

        /// <summary>
        /// Handler for the theme dropdown. It stores the chosen value and then navigates to the
        /// current absolute URI with forceLoad false, which stays inside the app instead of
        /// reloading the page. A null value throws at ToString.
        /// </summary>
        void ChangeTheme(object value)
        {
            // Picking "Dark" passes "dark", so Theme becomes "dark.css" and the next render adds
            // that stylesheet link.
            this.ThemeState.CurrentTheme = value.ToString();
            // ToAbsoluteUri turns the current Uri into an absolute address, and NavigateTo then
            // targets the page that is already open.
            UriHelper.NavigateTo(UriHelper.ToAbsoluteUri(UriHelper.Uri).ToString(), false);
        }
    }
}
