/*
 * Declares a controller class that has no members of its own.
 */
using BWPMModels;
using Microsoft.AspNetCore.Mvc;
using Helper = BlazorApp.Helper;

namespace BlazorApp.Controller
{
    public class NewAnredeController : ControllerBase
    {
    }
}
