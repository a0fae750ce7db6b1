// Stand-in for the engine's assets: ScriptableObject, TextAsset, Texture2D, Sprite and
// Resources.Load, which reads Resources/<path>.json (or .png) beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>A data asset.</summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = "";
            return instance;
        }
    }

    /// <summary>A text file asset.</summary>
    public class TextAsset : Object
    {
        internal TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    /// <summary>An image; only its size is kept.</summary>
    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; }
        public int height { get; }

        /// <summary>A texture sized from a PNG header, or null when the bytes are not a PNG.</summary>
        internal static Texture2D FromPng(byte[] bytes)
        {
            if (bytes == null || bytes.Length < 24 || bytes[0] != 0x89 || bytes[1] != (byte)'P' || bytes[2] != (byte)'N' || bytes[3] != (byte)'G')
            {
                return null;
            }
            int w = (bytes[16] << 24) | (bytes[17] << 16) | (bytes[18] << 8) | bytes[19];
            int h = (bytes[20] << 24) | (bytes[21] << 16) | (bytes[22] << 8) | bytes[23];
            return new Texture2D(w, h);
        }
    }

    /// <summary>A drawable part of a texture.</summary>
    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }

        /// <summary>A sprite showing the given part of the texture (only the texture is kept).</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture };
        }
    }

    /// <summary>
    /// Loads assets shipped in Resources/ beside the program: a TextAsset from &lt;path&gt;.json,
    /// a Sprite from &lt;path&gt;.png (sized from its header), a ScriptableObject from
    /// &lt;path&gt;.json with its public and [SerializeField] fields filled. Repeated loads of one
    /// asset give the same object; a missing file gives null.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> _loaded = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type type)
        {
            if (_loaded.TryGetValue((path, type), out Object cached)) return cached;
            Object asset = LoadFromDisk(path, type);
            if (asset != null) _loaded[(path, type)] = asset;
            return asset;
        }

        internal static void Clear()
        {
            _loaded.Clear();
        }

        private static Object LoadFromDisk(string path, Type type)
        {
            string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            Object asset = null;
            if (type == typeof(Sprite))
            {
                if (File.Exists(basePath + ".png")) asset = new Sprite { texture = Texture2D.FromPng(File.ReadAllBytes(basePath + ".png")) };
            }
            else if (File.Exists(basePath + ".json"))
            {
                string json = File.ReadAllText(basePath + ".json");
                if (type == typeof(TextAsset))
                {
                    asset = new TextAsset(json);
                }
                else
                {
                    asset = ScriptableObject.CreateInstance(type);
                    JsonConvert.PopulateObject(json, asset, EngineSerialization.JsonSettings);
                }
            }
            if (asset != null) asset.name = Path.GetFileName(path);
            return asset;
        }
    }
}
