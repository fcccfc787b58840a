/*
 * Holds a constructor delegate for a type and a name-keyed table of its members, so callers can
 * create instances and read, write or query the type of members by name through each member's
 * stored getter and setter delegates.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Serialization;

namespace Newtonsoft.Json.Utilities
{
    internal sealed partial class ReflectionObject
    {
        private readonly ObjectConstructor<object> _creator;
        private readonly IDictionary<string, ReflectionMember> _members;

        private ReflectionObject(ObjectConstructor<object> creator)
        {
            _members = new Dictionary<string, ReflectionMember>();
            _creator = creator;
        }

        public ObjectConstructor<object> Creator
        {
            get { return _creator; }
        }

        public IDictionary<string, ReflectionMember> Members
        {
            get { return _members; }
        }

        /// <summary>
        /// Looks up the member by name in the dictionary; an unknown name throws
        /// KeyNotFoundException, and SetValue and GetType behave the same way.
        /// </summary>
        public object GetValue(object target, string member)
        {
            return this.Members[member].Getter(target);
        }

        public void SetValue(object target, string member, object value)
        {
            this.Members[member].Setter(target, value);
        }

        public Type GetType(string member)
        {
            return this.Members[member].MemberType;
        }

        public static ReflectionObject Create(Type t, string[] memberNames)
        {
            return Create(t, null, memberNames);
        }
    }
}
