/*
 * Error part of a web-service reply: the id and message of its ErrorType.
 */
namespace Branevia.hcapi.model.response
{
    public class Error
    {
        public int id;
        public string message;

        public Error(ErrorType p_type)
        {
            id = p_type.id;
            message = p_type.message;
        }
    }
}
