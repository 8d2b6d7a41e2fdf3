/*
 * Declares an empty class with no members.
 */
namespace BWPMModels
{
    public class MyScriptGenerator
    {
    }
}
