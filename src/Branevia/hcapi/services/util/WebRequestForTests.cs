/*
 * Placeholder type for a test web-request helper; the services hold a field of this type that
 * nothing sets or reads, so it carries no behaviour.
 */
namespace Branevia.hcapi.services.util
{
    public class WebRequestForTests
    {
    }
}
