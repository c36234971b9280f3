namespace Fork.Accounts
{
    /// <summary>
    /// An account's access token for a host; a null token sends no credentials.
    /// </summary>
    public class PrivateAccessTokenAuthentication
    {
        public string Host { get; }
        public string AccountType { get; }
        public string Token { get; }

        public PrivateAccessTokenAuthentication(string host, string accountType, string token)
        {
            Host = host;
            AccountType = accountType;
            Token = token;
        }
    }
}
