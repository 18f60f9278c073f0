using UnityEngine;
using static Example.Layout;

namespace Example
{
    public static partial class Scenes
    {
        static void Ball() { }
        static void Dance() { }
        static void Balance() { }
        static void Egg() { }
    }
}
