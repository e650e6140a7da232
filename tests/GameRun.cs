using System;
using System.IO;
using System.Reflection;
using _Project.Develop.Runtime.Gameplay.Characters.Core;
using _Project.Develop.Runtime.Infrastructure.DI;
using _Project.Develop.Runtime.Infrastructure.EntryPoint;
using UnityEngine;
using UnityEngine.StandIn;

namespace Tests
{
    /// <summary>
    /// Runs the game as the host does: a clean world, a data folder of its own, the first scene
    /// booted, frames stepped. The game's log is kept so a test can assert on it.
    /// </summary>
    internal sealed class GameRun
    {
        public readonly StringWriter Log = new StringWriter();

        public GameRun(string dataFolder = null)
        {
            DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Engine.Reset();
            Engine.DataFolder = DataFolder;
            Engine.Output = Log;
            Engine.Boot("GameEntryPoint");
        }

        public string DataFolder { get; }

        /// <summary>The project container that the entry point built.</summary>
        public T Resolve<T>()
        {
            GameEntryPoint entryPoint = UnityEngine.Object.FindFirstObjectByType<GameEntryPoint>();
            var container = (DIContainer)typeof(GameEntryPoint)
                .GetField("_projectContainer", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(entryPoint);
            return container.Resolve<T>();
        }

        public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindFirstObjectByType<T>();

        /// <summary>Steps frames until the condition holds, failing after the given simulated seconds.</summary>
        public void WaitUntil(Func<bool> condition, float seconds = 10f)
        {
            for (float waited = 0f; !condition(); waited += Engine.FrameStep)
            {
                if (waited > seconds)
                    throw new TimeoutException($"Not reached in {seconds} s. Log:\n{Log}");
                Engine.Step();
            }
        }

        public void Press(string control, float seconds = Engine.FrameStep)
        {
            Engine.SetControl(control, 1f);
            Engine.Wait(seconds);
            Engine.SetControl(control, 0f);
            Engine.Step();
        }

        /// <summary>
        /// While the four items are missing, each of wake_up's three pages takes an E press; then the hero's get-up
        /// (lying 2.2 s, rising 1.1 s) is waited out, so it is free to move.
        /// </summary>
        public void PageThroughWakeUp()
        {
            for (int page = 0; page < 3; page++)
                Press("<Keyboard>/e");
            WaitUntil(() => !Find<Character>().IsScripted);
            Engine.Step();
        }

        /// <summary>Sets a private serialized field, as a level file would (the fields have no other setter).</summary>
        public static void Set(object target, string field, object value)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return;
                }
            }
            throw new ArgumentException(field);
        }
    }
}
