// Stand-in for the CommandLine Parser library in the older form that the installer's Options and
// InitializeInstall.CheckCommands are written against (NuGet serves only the 2.x form here).
// Written from those callers: long options given as "--Name value", nothing else.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace CommandLine
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class OptionAttribute : Attribute
    {
        public OptionAttribute(string longName)
        {
            LongName = longName;
        }

        public string LongName { get; private set; }
        public bool Required { get; set; }
        public object DefaultValue { get; set; }
        public string HelpText { get; set; }
    }

    public class Parser
    {
        private static readonly Parser DefaultParser = new Parser();

        public static Parser Default
        {
            get { return DefaultParser; }
        }

        /// <summary>
        /// Sets the defaults, then each "--Name value" given. A bool option is true when given, and
        /// a following true or false sets it. Arguments that follow no option, such as the
        /// program's own path, are skipped. Returns false on an unknown option, a value that does
        /// not fit, or a Required option that is missing.
        /// </summary>
        public bool ParseArguments(string[] args, object options)
        {
            var properties = OptionProperties(options);
            foreach (var property in properties.Where(p => Option(p).DefaultValue != null))
            {
                property.SetValue(options, Convert(Option(property).DefaultValue, property.PropertyType), null);
            }

            var given = new List<PropertyInfo>();
            for (var i = 0; i < args.Length; i++)
            {
                if (!args[i].StartsWith("--"))
                {
                    continue;
                }

                var name = args[i].Substring(2);
                var property = properties.FirstOrDefault(p =>
                    string.Equals(Option(p).LongName, name, StringComparison.OrdinalIgnoreCase));
                if (property == null)
                {
                    return false;
                }

                given.Add(property);
                var hasValue = i + 1 < args.Length && !args[i + 1].StartsWith("--");
                if (property.PropertyType == typeof(bool))
                {
                    bool value;
                    if (hasValue && bool.TryParse(args[i + 1], out value))
                    {
                        property.SetValue(options, value, null);
                        i++;
                    }
                    else
                    {
                        property.SetValue(options, true, null);
                    }

                    continue;
                }

                if (!hasValue)
                {
                    return false;
                }

                try
                {
                    property.SetValue(options, Convert(args[++i], property.PropertyType), null);
                }
                catch (FormatException)
                {
                    return false;
                }
                catch (OverflowException)
                {
                    return false;
                }
            }

            return properties.All(p => !Option(p).Required || given.Contains(p));
        }

        internal static PropertyInfo[] OptionProperties(object options)
        {
            return options.GetType().GetProperties().Where(p => Option(p) != null).ToArray();
        }

        internal static OptionAttribute Option(PropertyInfo property)
        {
            return (OptionAttribute)Attribute.GetCustomAttribute(property, typeof(OptionAttribute));
        }

        private static object Convert(object value, Type type)
        {
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}

namespace CommandLine.Text
{
    public static class HelpText
    {
        /// <summary>
        /// One line for each option: its name, whether it is required, and its help text.
        /// </summary>
        public static string AutoBuild(object options)
        {
            var help = new StringBuilder();
            foreach (var property in Parser.OptionProperties(options))
            {
                var option = Parser.Option(property);
                help.AppendLine(string.Format("  --{0,-20}{1}{2}", option.LongName,
                    option.Required ? "Required. " : "", option.HelpText));
            }

            return help.ToString();
        }
    }
}
