/*
 * Names the two HTTP request methods, GET and POST.
 */
namespace Quadanor.Core.WebServices
{
    public enum EditorWebRequestType
    {
        GET,
        POST
    }
}
