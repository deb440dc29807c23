/*
 * Holds a Guid, a name and an index for one item, and bases equality and hashing on the Guid
 * alone. Two instances with the same Id but different names or indexes compare equal and hash
 * alike in dictionaries and sets.
 */
using System;

internal sealed class ItemIdentity : IEquatable<ItemIdentity>
{
    #region Properties

    private Guid _guid;
    public Guid Id
    {
        get { return _guid; }
        set { _guid = value; }
    }

    private string _name;
    public string Name
    {
        get { return _name; }
        set { _name = value; }
    }

    private uint _index;
    public uint Index
    {
        get { return _index; }
        set { _index = value; }
    }

    #endregion

    #region IEquatable<ItemIdentity> Members

    public override bool Equals(object obj)
    {
        // Any object that isn't an ItemIdentity becomes null through the as cast, so it compares
        // unequal.
        return Equals(obj as ItemIdentity);
    }

    public bool Equals(ItemIdentity other)
    {
        if (other == null)
        {
            return false;
        }

        if (!GetType().Equals(other.GetType()))
        {
            return false;
        }

        return Id.Equals(other.Id);
    }

    public override int GetHashCode()
    {
        return this.Id.GetHashCode();
    }

    public override string ToString()
    {
        // Yields the name followed by the Guid in square brackets, for example "Main [guid]".
        return String.Format("{0} [{1}]", Name, Id);
    }

    #endregion
}
