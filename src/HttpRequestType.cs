public enum HttpRequestType
{
    GET,
    POST
}
