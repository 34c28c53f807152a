namespace Core.Radius.RadiusConfig.OfflineUserCredential
{
    public partial class HashUtility
    {
        /// <summary>
        /// The bytes hashed for a text. No piece of the tree tells of any change made to them
        /// before hashing, so they are hashed as they are.
        /// </summary>
        private static byte[] PrepareHashInput(byte[] data) => data;
    }
}
