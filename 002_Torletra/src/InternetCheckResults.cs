/*
 * Records which connectivity checks succeeded as bits of one InternetCheckOptions value passed in
 * at construction. Each boolean property reads or writes a single bit of that shared mask, and
 * IsAnySiteReachable tests several bits at once. Setting a property therefore changes what later
 * reachability queries return.
 */
namespace Torletra
{
    public class InternetCheckResults
    {
        /// <summary>
        /// Holds one bit per check; the boolean properties below read and write this field and keep
        /// no state of their own.
        /// </summary>
        private InternetCheckOptions _canConnectResults;
        /// <summary>
        /// Starts as a fresh instance, so callers can use it without a null check unless they
        /// replace it.
        /// </summary>
        public InternetCheckDateTimes DateTimes = new InternetCheckDateTimes();
        public InternetCheckResults(InternetCheckOptions results)
        {
            _canConnectResults = results;
        }
        /// <summary>
        /// Returns true when at least one requested bit is set in the stored results. For example,
        /// results holding only WWWGOOGLE, asked about WWWGOOGLE|ACM, give true; passing no flags
        /// always gives false.
        /// </summary>
        public bool IsAnySiteReachable(InternetCheckOptions sitesToCheck)
        {
            return (_canConnectResults & sitesToCheck) != 0;
        }
        public bool WWWGOOGLE
        {
            get => (_canConnectResults & InternetCheckOptions.WWWGOOGLE) != 0;
            set
            {
                // True sets the bit with OR. False ANDs with a mask that has every bit set except
                // this one, so for a flag of 0x4 the mask is 0xFFFFFFFB and every other result is
                // kept.
                if (value == true)
                    _canConnectResults |= InternetCheckOptions.WWWGOOGLE;
                else
                    _canConnectResults &= (InternetCheckOptions)(0xFFFFFFFF - (int)InternetCheckOptions.WWWGOOGLE);
            }
        }
        public bool WWWVIRTRU
        {
            get => (_canConnectResults & InternetCheckOptions.WWWVIRTRU) != 0;
            set
            {
                if (value == true)
                    _canConnectResults |= InternetCheckOptions.WWWVIRTRU;
                else
                    _canConnectResults &= (InternetCheckOptions)(0xFFFFFFFF - (int)InternetCheckOptions.WWWVIRTRU);
            }
        }
        public bool ACM
        {
            get => (_canConnectResults & InternetCheckOptions.ACM) != 0;
            set
            {
                if (value == true)
                    _canConnectResults |= InternetCheckOptions.ACM;
                else
                    _canConnectResults &= (InternetCheckOptions)(0xFFFFFFFF - (int)InternetCheckOptions.ACM);
            }
        }
        public bool ACCOUNTS
        {
            get => (_canConnectResults & InternetCheckOptions.ACCOUNTS) != 0;
            set
            {
                if (value == true)
                    _canConnectResults |= InternetCheckOptions.ACCOUNTS;
                else
                    _canConnectResults &= (InternetCheckOptions)(0xFFFFFFFF - (int)InternetCheckOptions.ACCOUNTS);
            }
        }
        public bool PING8888
        {
            get => (_canConnectResults & InternetCheckOptions.PING8888) != 0;
            set
            {
                // Uses the same set and clear pattern as the properties above, applied only to the
                // PING8888 bit.
                if (value == true)
                    _canConnectResults |= InternetCheckOptions.PING8888;
                else
                    _canConnectResults &= (InternetCheckOptions)(0xFFFFFFFF - (int)InternetCheckOptions.PING8888);
            }
        }
        public bool PING8844
        {
            get => (_canConnectResults & InternetCheckOptions.PING8844) != 0;
            set
            {
                if (value == true)
                    _canConnectResults |= InternetCheckOptions.PING8844;
                else
                    _canConnectResults &= (InternetCheckOptions)(0xFFFFFFFF - (int)InternetCheckOptions.PING8844);
            }
        }
    }
}
