/*
 * Turns one directive line from a Reader into a concrete directive object. ReadDirective reads the
 * line, then tries every concrete Directive subclass in the assembly and each of its
 * DirectiveAttribute name patterns in turn. The first pattern that matches builds a
 * DirectiveMatch, and the type is constructed from it. That directive then pulls child entries
 * from the same reader until vmethod_2 accepts one. If no pattern matches, a DirectiveException
 * carrying the line's location is thrown.
 */
namespace App.Directives
{
	using ns33;
	using ns34;
	using ns35;
	using osq;
	using System;
	using System.Collections.Generic;
	using System.Reflection;
	using System.Text.RegularExpressions;

	internal abstract partial class Directive : global::Directive
	{
		public static Directive ReadDirective(Reader reader)
		{
			// The location is cloned before the line is read, and this copy is used both for
			// matching and for the unknown-directive error.
			Location position = reader.method_0().method_0().Clone();
			string lhs = reader.method_0().ReadLine();
			foreach (Type type in GetDirectiveTypes())
			{
				foreach (DirectiveAttribute attribute in Collections2.smethod_1<DirectiveAttribute>(type.GetCustomAttributes(typeof(DirectiveAttribute), true)))
				{
					Directive.DirectiveMatch match = MatchDirective(reader, attribute.method_0(), lhs, position);
					if (match != null)
					{
						// The arguments are disposed when this block ends, even after the
						// continue, so a constructor must take whatever it needs from them before
						// returning.
						using (DirectiveArguments arguments = match.Arguments)
						{
							Directive directive;
							directive = CreateDirective(type, match);
							if (directive == null)
							{
								continue;
							}
							directive.ReadChildren(reader);
							return directive;
						}
					}
				}
			}
			throw new DirectiveException("Unknown directive " + lhs, position);
		}

		private static DirectiveMatch MatchDirective(Reader reader, string namePattern, string directiveLine, Location location)
		{
			// The pattern is inserted as raw regex and anchored to the whole line. For example,
			// pattern "if" against "#if x > 1" gives the name "if" and the params "x > 1".
			// ExplicitCapture keeps the unnamed group from capturing.
			Regex regex = new Regex("^#(?<name>" + namePattern + ")(\\s+(?<params>.*))?$", RegexOptions.ExplicitCapture);
			Match match = regex.Match(directiveLine);
			if (!match.Success)
			{
				return null;
			}
			string name = match.Groups["name"].Value;
			string line = match.Groups["params"].Value;
			Location position = location.Clone();
			// For "#if x", method_6 gets the prefix "#if "; only the tokenizer gets this adjusted
			// copy, while the match keeps the original location.
			position.method_6(directiveLine.Substring(0, match.Groups["params"].Index));
			DirectiveArguments tokenizer = new DirectiveArguments(line, position);
			DirectiveMatch info = new DirectiveMatch();
			info.Reader = reader;
			info.Location = location;
			info.Name = name;
			info.Arguments = tokenizer;
			return info;
		}

		private static Directive CreateDirective(Type type, DirectiveMatch match)
		{
			Type directiveType = type;
			object[] args = new object[1];
			args[0] = match;
			// Each directive type needs a constructor that takes a single DirectiveMatch,
			// otherwise Activator throws MissingMethodException.
			return (Activator.CreateInstance(directiveType, args) as Directive);
		}

		private static IEnumerable<Type> GetDirectiveTypes()
		{
			return GetDirectiveTypes(Assembly.GetCallingAssembly());
		}

		private static IEnumerable<Type> GetDirectiveTypes(Assembly assembly)
		{
			return Collections2.smethod_3<Type>(assembly.GetTypes(), new Predicate<Type, bool>(Directive.IsDirectiveType));
		}

		private void ReadChildren(Reader reader)
		{
			global::Directive child = this;
			// The test starts with the directive itself, so a directive that vmethod_2 accepts at
			// once reads no children.
			while (!this.vmethod_2(child))
			{
				child = reader.method_4();
				// A null child means the input ran out before a closing entry was accepted.
				if (child == null)
				{
					throw new BlockException("Closing #" + this.DirectiveName + " directive", this.vmethod_0());
				}
				this.method_0().Add(child);
			}
		}

		public override string ToString()
		{
			return ("#" + this.DirectiveName);
		}

		public string DirectiveName
		{
			get
			{
				return this.directiveName;
			}
		}

		private static bool IsDirectiveType(Type type)
		{
			// IsSubclassOf excludes Directive itself, and abstract intermediates are skipped
			// because they cannot be constructed.
			return (!type.IsAbstract && type.IsSubclassOf(typeof(Directive)));
		}

		internal sealed class DirectiveMatch
		{
			private Reader reader;
			private string name;
			private Location location;
			private DirectiveArguments arguments;

			public Reader Reader
			{
				set
				{
					this.reader = value;
				}
			}

			public string Name
			{
				set
				{
					this.name = value;
				}
			}

			public Location Location
			{
				set
				{
					this.location = value;
				}
			}

			public DirectiveArguments Arguments
			{
				get
				{
					return this.arguments;
				}
				set
				{
					this.arguments = value;
				}
			}
		}
	}
}
