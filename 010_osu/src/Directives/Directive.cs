/*
 * Builds a directive from the line at the reader's current position. Every concrete Directive
 * subclass in the calling assembly is tried in turn, and each of its DirectiveAttribute patterns
 * is matched as a regex against that line. The first match creates an instance of that type
 * through reflection, passing the match details in a DirectiveMatch. That directive then reads
 * following blocks as its children until one of them ends it. If no pattern matches, a
 * DirectiveException reports the line and its starting location.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Directives
{
    abstract partial class Directive : ParsedBlock
    {
        /// <summary>
        /// Holds one regex match so it can be passed as the single argument to a subclass
        /// constructor found by reflection.
        /// </summary>
        internal sealed class DirectiveMatch
        {
            private ns31.SourceReader reader;
            private string name;
            private osq.Location location;
            private ns31.DirectiveArguments arguments;

            public void SetReader(ns31.SourceReader reader)
            {
                this.reader = reader;
            }

            public void SetName(string name)
            {
                this.name = name;
            }

            public void SetLocation(osq.Location location)
            {
                this.location = location;
            }

            public ns31.DirectiveArguments GetArguments()
            {
                return this.arguments;
            }

            public void SetArguments(ns31.DirectiveArguments arguments)
            {
                this.arguments = arguments;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        public static Directive Create(ns31.SourceReader reader)
        {
            // The location is cloned before ReadLine advances the input, so it marks the start of
            // the directive line.
            osq.Location location = reader.GetInput().GetLocation().Clone();
            string text = reader.GetInput().ReadLine();
            IEnumerable<Type> enumerable = Directive.GetDirectiveTypes();
            foreach (Type current in enumerable)
            {
                DirectiveAttribute[] array = ns33.SequenceHelpers.Cast<DirectiveAttribute>(current.GetCustomAttributes(typeof(DirectiveAttribute), true));
                DirectiveAttribute[] array2 = array;
                for (int i = 0; i < array2.Length; i++)
                {
                    DirectiveAttribute k = array2[i];
                    Directive.DirectiveMatch search = Directive.MatchDirective(reader, k.GetPattern(), text, location);
                    if (search != null)
                    {
                        // The arguments are disposed when this block exits, even on the return
                        // below, so a directive must use them while it is being constructed.
                        using (search.GetArguments())
                        {
                            Directive directive = Directive.Instantiate(current, search);
                            // A null result falls through to the remaining patterns and types.
                            if (directive != null)
                            {
                                directive.ReadChildren(reader);
                                return directive;
                            }
                        }
                    }
                }
            }
            throw new ns31.DirectiveException("Unknown directive " + text, location);
        }

        private static Directive.DirectiveMatch MatchDirective(ns31.SourceReader reader, string pattern, string line, osq.Location lineLocation)
        {
            // The name group takes the attribute's pattern, and any parameters must follow
            // whitespace. With pattern "if", the line "#if x" gives name "if" and params "x",
            // while "#ifx" fails because $ cannot match at "x". ExplicitCapture keeps the unnamed
            // group from capturing.
            Regex regex = new Regex("^#(?<name>" + pattern + ")(\\s+(?<params>.*))?$", RegexOptions.ExplicitCapture);
            Match match = regex.Match(line);
            Directive.DirectiveMatch result;
            if (!match.Success)
            {
                result = null;
            }
            else
            {
                string value = match.Groups["name"].Value;
                string value2 = match.Groups["params"].Value;
                osq.Location location = lineLocation.Clone();
                // For "#if x" the params group starts at index 4, so the location advances past
                // "#if " to the first argument. With no params the group index is 0 and the
                // location stays at the line start.
                location.AdvanceString(line.Substring(0, match.Groups["params"].Index));
                ns31.DirectiveArguments arguments = new ns31.DirectiveArguments(value2, location);
                Directive.DirectiveMatch directiveMatch = new Directive.DirectiveMatch();
                directiveMatch.SetReader(reader);
                directiveMatch.SetLocation(lineLocation);
                directiveMatch.SetName(value);
                directiveMatch.SetArguments(arguments);
                result = directiveMatch;
            }
            return result;
        }

        private static Directive Instantiate(Type type, Directive.DirectiveMatch match)
        {
            return Activator.CreateInstance(type, new object[]
            {
                match
            }) as Directive;
        }

        private static IEnumerable<Type> GetDirectiveTypes()
        {
            // Types are looked up in the assembly of the code that called this method.
            Assembly callingAssembly = Assembly.GetCallingAssembly();
            return Directive.GetDirectiveTypes(callingAssembly);
        }

        private static IEnumerable<Type> GetDirectiveTypes(Assembly assembly)
        {
            Type[] types = assembly.GetTypes();
            return ns33.SequenceHelpers.Where<Type>(types, new ns34.TypeFilter<Type, bool>(Directive.IsDirectiveType));
        }

        private void ReadChildren(ns31.SourceReader reader)
        {
            ParsedBlock block = this;
            // Starting with block set to this checks IsEndedBy against the directive itself first.
            // Every block read is added to the children, including the one that ends the
            // directive.
            while (!this.IsEndedBy(block))
            {
                block = reader.ReadBlock();
                // A null block means the input ran out before the closing directive.
                if (block == null)
                {
                    throw new ns31.UnclosedDirectiveException("Closing #" + this.Name + " directive", this.GetLocation());
                }
                this.GetChildren().Add(block);
            }
        }

        public override string ToString()
        {
            return "#" + this.Name;
        }

        private static bool IsDirectiveType(Type type)
        {
            // Abstract types cannot be instantiated. IsSubclassOf also excludes Directive itself.
            return !type.IsAbstract && type.IsSubclassOf(typeof(Directive));
        }
    }
}
