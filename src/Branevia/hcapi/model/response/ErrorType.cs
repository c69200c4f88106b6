/*
 * Kind of outcome of a web-service call: id 0 is success; the client's own failures have fixed
 * ids, and an error the server reports keeps the server's id and message.
 */
namespace Branevia.hcapi.model.response
{
    public class ErrorType
    {
        public static readonly ErrorType None = new ErrorType(0, "OK");
        public static readonly ErrorType ConnectionFailed = new ErrorType(1, "Connection failed");
        public static readonly ErrorType InvalidResponse = new ErrorType(2, "Invalid response");

        public int id;
        public string message;

        public ErrorType(int p_id, string p_message)
        {
            id = p_id;
            message = p_message;
        }
    }
}
