/*
 * Base request that adds the user's fbid and token fields.
 */
namespace Branevia.hcapi.model.request
{
    public abstract class UserRequest : Request
    {
        // body

        public string fbid;
        public string token;
    }
}
