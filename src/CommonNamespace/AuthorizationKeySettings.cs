namespace CommonNamespace
{
    /// <summary>
    /// Settings of the access-key check, kept in AuthorizationServerKey.txt. The check uses only
    /// the USB keys, which need no settings; the key server those settings were for is not part
    /// of this program, so the file holds no values.
    /// </summary>
    public class AuthorizationKeySettings
    {
        public static AuthorizationKeySettings Load(string filename)
        { return (AuthorizationKeySettings)Serializer.Load(typeof(AuthorizationKeySettings), filename); }
        /// <summary>
        /// Returns whether the file was written.
        /// </summary>
        public bool Save(string filename) { return Serializer.Save(this, filename); }
    }
}
