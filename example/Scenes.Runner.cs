using UnityEngine;
using static Example.Layout;

namespace Example
{
    public static partial class Scenes
    {
        static void InfiniteRunner() { }
    }
}
