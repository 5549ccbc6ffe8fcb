/*
 * Implements the admin contract by accepting SubscriptionEnd messages and doing nothing with them.
 */
using System.ServiceModel.Channels;

namespace LocalServer
{
    public class Admin : IAdmin
    {
        #region IAdmin Members

        public void SubscriptionEnd(Message request)
        {
        }

        #endregion
  }
}
