// With each Engine.Reset() the tests drop the game's singletons too, as a new start of the program would.
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Core;
using MMO.Client.Unity;
using MMO.Client.Unity.Reseption;
using UnityEngine;

static class GameReset
{
    [ModuleInitializer]
    internal static void Init()
    {
        Engine.Resetting += () =>
        {
            Rc.Instance?.Disconnect();
            foreach (var t in new[] { typeof(Rc), typeof(NetGame), typeof(LocalStorage), typeof(Game) })
            {
                foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => f.FieldType == t))
                {
                    f.SetValue(null, null);
                }
            }
        };
    }
}
