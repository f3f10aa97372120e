using System.Collections.Generic;

namespace DigitalSignature.Contract
{
    /// <summary>
    /// The licence service's answer to a user request.
    /// </summary>
    public class UserResponse
    {
        public IList<userData> Data { get; set; }
    }
}
