namespace MMO.Common.Utils
{
    /// <summary>
    /// A store credit travels as a hash of the pack amount keyed by the session token, so only the
    /// session that bought it can claim it and both ends recover the amount.
    /// </summary>
    public static class Shop
    {
        public static string GetHashFromMoney(string strToken, int iMoney)
        {
            return (Key(strToken) ^ (uint)iMoney).ToString("x8") + (Key(strToken + iMoney) & 0xffff).ToString("x4");
        }

        /// <summary>
        /// 0 for a hash this token did not make.
        /// </summary>
        public static int GetMoneyFromHash(string strToken, string strHash)
        {
            uint value;
            if (strHash == null || strHash.Length != 12 || !uint.TryParse(strHash.Substring(0, 8), System.Globalization.NumberStyles.HexNumber, null, out value))
            {
                return 0;
            }

            int iMoney = (int)(value ^ Key(strToken));
            return GetHashFromMoney(strToken, iMoney) == strHash ? iMoney : 0;
        }

        private static uint Key(string str)
        {
            uint hash = 2166136261;
            foreach (char c in str)
            {
                hash = (hash ^ c) * 16777619;
            }
            return hash;
        }
    }
}
