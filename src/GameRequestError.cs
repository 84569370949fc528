public enum GameRequestError
{
    Ok = 0,
    NoError = Ok,
    None = Ok,
    NetworkError,
    ServerError
}
