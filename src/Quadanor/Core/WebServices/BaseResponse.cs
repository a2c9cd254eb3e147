using System;
using UnityEngine.Networking;

namespace Quadanor.Core.WebServices
{
    /// <summary>
    /// Base Http Response abstraction.
    /// </summary>
    [Serializable]
    public class BaseResponse
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public BaseResponse()
        {
        }
    }
}
