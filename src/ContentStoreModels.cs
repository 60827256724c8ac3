using System;
using System.Collections.Generic;

namespace Renraro.ContentStore
{
    /// <summary>
    /// A content store as it is written.
    /// </summary>
    public class ContentStore
    {
        /// <summary>
        /// Name of the store.
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// A content store in a list.
    /// </summary>
    public class GetContentStoreBase
    {
        /// <summary>
        /// Id of the store.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Name of the store.
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// A content store with the addresses of its images.
    /// </summary>
    public class GetContentStore : GetContentStoreBase
    {
        /// <summary>
        /// Address of the logo, or null.
        /// </summary>
        public string LogoUrl { get; set; }

        /// <summary>
        /// Address of the header, or null.
        /// </summary>
        public string HeaderUrl { get; set; }

        /// <summary>
        /// Address of the background, or null.
        /// </summary>
        public string BackgroundUrl { get; set; }
    }

    /// <summary>
    /// The content stores of one tenant.
    /// </summary>
    public class TenantStores
    {
        /// <summary>
        /// Id of the tenant.
        /// </summary>
        public Guid TenantId { get; set; }

        /// <summary>
        /// The tenant's stores.
        /// </summary>
        public ICollection<GetContentStoreBase> ContentStores { get; set; }
    }

    /// <summary>
    /// A category as it is written.
    /// </summary>
    public class Category
    {
        /// <summary>
        /// Name of the category.
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// A stored category.
    /// </summary>
    public class GetCategory : Category
    {
        /// <summary>
        /// Id of the category.
        /// </summary>
        public Guid Id { get; set; }
    }

    /// <summary>
    /// A custom page as it is written.
    /// </summary>
    public class CustomPage
    {
        /// <summary>
        /// Title of the page.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Culture of the page, for example en-US.
        /// </summary>
        public string Culture { get; set; }

        /// <summary>
        /// Whether this is the default page of its culture.
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// Content of the page.
        /// </summary>
        public string Content { get; set; }
    }

    /// <summary>
    /// A stored custom page.
    /// </summary>
    public class GetCustomPage : CustomPage
    {
        /// <summary>
        /// Id of the page.
        /// </summary>
        public Guid Id { get; set; }
    }

    /// <summary>
    /// An item configuration as it is written.
    /// </summary>
    public class ItemConfiguration
    {
        /// <summary>
        /// Name of the configuration.
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// A stored item configuration.
    /// </summary>
    public class GetItemConfiguration : ItemConfiguration
    {
        /// <summary>
        /// Id of the configuration.
        /// </summary>
        public Guid Id { get; set; }
    }

    /// <summary>
    /// One value of an item's data, as it is written.
    /// </summary>
    public class ItemData
    {
        /// <summary>
        /// Key of the value; writing an existing key replaces it.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// The value.
        /// </summary>
        public string Value { get; set; }
    }

    /// <summary>
    /// A stored value of an item's data.
    /// </summary>
    public class GetItemData : ItemData
    {
        /// <summary>
        /// Id of the value.
        /// </summary>
        public Guid Id { get; set; }
    }

    /// <summary>
    /// A reference to a stored value of an item's data.
    /// </summary>
    public class GetItemDataReference
    {
        /// <summary>
        /// Id of the value.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Key of the value.
        /// </summary>
        public string Key { get; set; }
    }

    /// <summary>
    /// Metadata of a tenant's file.
    /// </summary>
    public class FileMetadata
    {
        /// <summary>
        /// Id of the file.
        /// </summary>
        public Guid FileId { get; set; }

        /// <summary>
        /// Name of the file.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Token of the file's version.
        /// </summary>
        public string SyncToken { get; set; }

        /// <summary>
        /// Point of interest in an image.
        /// </summary>
        public PointOfInterest PointOfInterest { get; set; }
    }

    /// <summary>
    /// A point in an image.
    /// </summary>
    public class PointOfInterest
    {
        /// <summary>
        /// Horizontal position.
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// Vertical position.
        /// </summary>
        public double Y { get; set; }
    }

    /// <summary>
    /// An organization as it is written.
    /// </summary>
    public class Organization
    {
        /// <summary>
        /// Name of the organization.
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// A stored organization.
    /// </summary>
    public class GetOrganization : Organization
    {
        /// <summary>
        /// Id of the organization.
        /// </summary>
        public Guid Id { get; set; }
    }

    /// <summary>
    /// Settings and branding of a tenant.
    /// </summary>
    public class TenantSettings
    {
        /// <summary>
        /// Name of the tenant.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Address of the logo, or null.
        /// </summary>
        public string LogoUrl { get; set; }

        /// <summary>
        /// Address of the favicon, or null.
        /// </summary>
        public string FavIconUrl { get; set; }

        /// <summary>
        /// Address of the background, or null.
        /// </summary>
        public string BackgroundUrl { get; set; }
    }

    /// <summary>
    /// A user as it is written.
    /// </summary>
    public class User
    {
        /// <summary>
        /// Name of the user.
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// A stored user.
    /// </summary>
    public class GetUser : User
    {
        /// <summary>
        /// Id of the user.
        /// </summary>
        public Guid Id { get; set; }
    }
}
