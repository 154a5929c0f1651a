// Stand-in for SharpShell's COMServerAssociationAttribute and AssociationType (the SharpShell
// library is served by no registry). Registration with Explorer does not happen here: the
// attribute only records which files the server is for.
using System;
using System.Collections.Generic;

namespace SharpShell.Attributes
{
    public enum AssociationType
    {
        AllFiles
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class COMServerAssociationAttribute : Attribute
    {
        public COMServerAssociationAttribute(AssociationType associationType, params string[] associations)
        {
            AssociationType = associationType;
            Associations = associations;
        }

        public AssociationType AssociationType { get; }

        public IEnumerable<string> Associations { get; }
    }
}
