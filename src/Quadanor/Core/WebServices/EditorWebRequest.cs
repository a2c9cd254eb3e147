using System;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace Quadanor.Core.WebServices
{
    /// <summary>
    /// Web request data for Get and Post methods.
    /// </summary>
    public class EditorWebRequest
    {
        /// <summary>
        /// The target address.
        /// </summary>
        /// <value>The URL.</value>
        public string Url;

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        public EditorWebRequestType Type;

        /// <summary>
        /// Post fields list.
        /// </summary>
        /// <value>The post data.</value>
        public List<KeyValuePair<object, object>> PostData;

        /// <summary>
        /// HTTP response code.
        /// </summary>
        /// <value>The response code.</value>
        public long ResponseCode;

        /// <summary>
        /// Response data holder.
        /// </summary>
        /// <value>The result data.</value>
        public DownloadHandler ResultData;

        /// <summary>
        /// Callback to be called when Http response is complete.
        /// </summary>
        /// <value>The callback.</value>
        public Action<EditorWebRequest> Callback;

        /// <summary>
        /// Initializes a new instance of the <see cref="EditorWebRequest"/> class.
        /// Default request type set to GET.
        /// </summary>
        /// <param name="url">Target url.</param>
        /// <param name="callback">Complete callback.</param>
        /// <param name="type">Web Request type.</param>
        public EditorWebRequest(string url, Action<EditorWebRequest> callback, EditorWebRequestType type = EditorWebRequestType.GET)
        {
            // A GET request carries no post data; PostData stays null.
            Url = url;
            Type = type;
            Callback = callback;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EditorWebRequest"/> class.
        /// Default request type set to POST.
        /// </summary>
        /// <param name="url">Target url.</param>
        /// <param name="postData">Post fields data.</param>
        /// <param name="callback">Complete callback.</param>
        /// <param name="type">Web Request type.</param>
        public EditorWebRequest(string url, List<KeyValuePair<object, object>> postData, Action<EditorWebRequest> callback, EditorWebRequestType type = EditorWebRequestType.POST)
        {
            // Type defaults to POST here, but another type may be passed along with post data.
            Url = url;
            PostData = postData;
            Type = type;
            Callback = callback;
        }
    }
}
