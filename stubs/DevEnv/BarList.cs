// Part of the Visual Studio stand-in: Microsoft.VisualStudio.CommandBars.CommandBars, the IDE's bars by name.
using Microsoft.VisualStudio.CommandBars;

namespace DevEnv
{
    [StandsFor(typeof(CommandBars), typeof(_CommandBars))]
    public class BarList : ItemList
    {
    }
}
