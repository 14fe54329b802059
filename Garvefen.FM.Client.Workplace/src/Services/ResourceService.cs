using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;

namespace Garvefen.FM.Client.Workplace.Services
{
    /// <summary>
    /// Строки и картинки модулей: модуль регистрирует ресурсы своей сборки, главное окно и команды
    /// берут из них тексты вида "${res:Имя}" и картинки кнопок по имени.
    /// </summary>
    public static class ResourceService
    {
        private static readonly List<ResourceManager> strings = new List<ResourceManager>();
        private static readonly List<ResourceManager> images = new List<ResourceManager>();

        /// <summary>
        /// Регистрирует строки ресурсов сборки, имена которых начинаются с baseName
        /// (например, "...Resources" - и "...Resources.ru").
        /// </summary>
        public static void RegisterStrings(string baseName, Assembly assembly)
        {
            Register(strings, baseName, assembly);
        }

        /// <summary>
        /// Регистрирует картинки ресурсов сборки, имена которых начинаются с baseName.
        /// </summary>
        public static void RegisterImages(string baseName, Assembly assembly)
        {
            Register(images, baseName, assembly);
        }

        private static void Register(List<ResourceManager> managers, string baseName, Assembly assembly)
        {
            lock (managers)
            {
                foreach (string name in assembly.GetManifestResourceNames())
                {
                    if (!name.StartsWith(baseName) || !name.EndsWith(".resources"))
                        continue;
                    string resourceBase = name.Substring(0, name.Length - ".resources".Length);
                    if (!managers.Exists(m => m.BaseName == resourceBase))
                        managers.Add(new ResourceManager(resourceBase, assembly));
                }
            }
        }

        /// <summary>Строка по имени или null.</summary>
        public static string GetString(string name)
        {
            lock (strings)
                foreach (ResourceManager manager in strings)
                {
                    string value = manager.GetString(name);
                    if (value != null)
                        return value;
                }
            return null;
        }

        /// <summary>Картинка (или значок) по имени или null.</summary>
        public static Image GetImage(string name)
        {
            lock (images)
                foreach (ResourceManager manager in images)
                {
                    object value = manager.GetObject(name);
                    if (value is Icon)
                        return ((Icon)value).ToBitmap();
                    if (value is Image)
                        return (Image)value;
                }
            return null;
        }

        /// <summary>Заменяет в тексте "${res:Имя}" строками ресурсов; неизвестные имена остаются как есть.</summary>
        public static string Parse(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            return Regex.Replace(text, @"\$\{res:([^}]+)\}", m => GetString(m.Groups[1].Value) ?? m.Value);
        }
    }
}
