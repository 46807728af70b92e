/*
 * Values from 200 to 503 equal the matching HTTP status codes, so a numeric status casts straight
 * to a member, while 1001 and above lie outside the HTTP range.
 */
namespace TALRORO.Common.Enums
{
    public enum EnumResponseType
    {
        OK = 200,

        BadRequest = 400,

        Unauthorized = 401,

        Forbidden = 403,

        NotFound = 404,

        InternalServerError = 500,

        ServerUnavailable = 503,
        PortError =1001,
        OtherError=1010,
        URLNotWork=1021

    
    }
}
