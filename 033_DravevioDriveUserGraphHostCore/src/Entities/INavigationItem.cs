/*
 * Contract for one node of the navigation tree, linking a content file to an id, a description,
 * children and a parent.
 */
namespace Dravevio.DriveUser.GraphHost.Core.Entities
{
    using System;
    using System.Collections.Generic;

    public interface INavigationItem
    {
        IContentFileEntity ContentFile { get; }

        string ItemDescription { get; set; }

        Guid ItemId { get; }

        List<INavigationItem> Items { get; set; }

        INavigationItem Parent { get; set; }

        object GetContentView();
    }
}
