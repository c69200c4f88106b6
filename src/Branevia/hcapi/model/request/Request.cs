/*
 * Base of every hcapi request: GetProperties lists the request's values in a fixed order, a request
 * is valid when none of them is null or empty, and hash carries the signature built from them.
 */
namespace Branevia.hcapi.model.request
{
    public abstract class Request
    {
        public string hash;

        public abstract string[] GetProperties();

        public bool ValidateProperties()
        {
            string[] properties = GetProperties();
            for (int i = 0; i < properties.Length; i++)
            {
                if (string.IsNullOrEmpty(properties[i]))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
