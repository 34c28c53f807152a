/*
 * Tree node that pairs a content file with a fixed id. ContentFile and ItemId are set only in the
 * constructor, while the code that builds the tree fills in Items, Parent and ItemDescription.
 */
namespace Dravevio.DriveUser.GraphHost.Core.Entities
{
    using System;
    using System.Collections.Generic;

    public class NavigationItem : INavigationItem
    {
        public NavigationItem(IContentFileEntity contentFileEntity, Guid guid)
        {
            ContentFile = contentFileEntity;
            ItemId = guid;
            Items = new List<INavigationItem>();
        }

        public IContentFileEntity ContentFile { get; private set; }

        public string ItemDescription
        {
            get { return _ItemDescription; }
            set { _ItemDescription = value; }
        }

        public Guid ItemId { get; private set; }

        public List<INavigationItem> Items { get; set; }

        public INavigationItem Parent { get; set; }

        private string _ItemDescription;

        /// <summary>
        /// Delegates to the file's cached load, so once loading has succeeded, repeated calls
        /// return the same object.
        /// </summary>
        public object GetContentView()
        {
            return ContentFile.GetContent();
        }
    }
}
