// Replacement of the Parse client SDK written for this project (in-process, in-memory); it is not the
// real Parse library.
using System;

namespace Parse
{
    /// <summary>
    /// Names the Parse class that a ParseObject subclass stands for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public sealed class ParseClassNameAttribute : Attribute
    {
        public ParseClassNameAttribute(string className)
        {
            ClassName = className;
        }

        public string ClassName { get; private set; }
    }

    /// <summary>
    /// Names the stored field behind a property. Only descriptive here: the properties pass the field
    /// name to GetProperty/SetProperty themselves.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public sealed class ParseFieldNameAttribute : Attribute
    {
        public ParseFieldNameAttribute(string fieldName)
        {
            FieldName = fieldName;
        }

        public string FieldName { get; private set; }
    }
}
