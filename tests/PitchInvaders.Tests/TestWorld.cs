using System;
using System.Collections;
using System.Reflection;
using System.Threading;
using SollaVik;
using UnityEngine;

namespace PitchInvaders.Tests
{
    /// <summary>Engine and message-hub state shared by the tests, reset between them.</summary>
    public static class TestWorld
    {
        /// <summary>Empties the scene and every Messenger listener (persistent ones too); mutators stay.</summary>
        public static void Reset()
        {
            EngineHost.Reset();
            foreach (FieldInfo f in typeof(Messenger).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            {
                if (!f.Name.Contains("Mutator") && f.GetValue(null) is IDictionary d) d.Clear();
            }
        }

        public static void Frames(int count, float dt = 1f / 60f)
        {
            for (int i = 0; i < count; i++) EngineHost.RunFrame(dt);
        }

        /// <summary>Runs frames, pausing briefly between them so background work can answer; returns done().</summary>
        public static bool RunUntil(Func<bool> done, int maxFrames = 600)
        {
            for (int i = 0; i < maxFrames && !done(); i++)
            {
                EngineHost.RunFrame(1f / 60f);
                Thread.Sleep(5);
            }
            return done();
        }
    }
}
