/*
 * Metadata comparer with a named key field, a toggleable sort direction, and a switchable sorting
 * field.
 */
using System.Collections.Generic;

namespace Match.Testing
{
    public interface IFileMetadataComparer : IComparer<IFileMetadata>
    {
        string KeyFieldName { get; }

        bool AscendingOrder { get; set; }

        void SwitchSortingFiled();
    }
}
