/*
 * Holds the error and error_description fields of a failed token reply.
 */
namespace LormeNix.ManagementMobile.Router.Responses
{
    public class ErrorResponse
    {
        public string error { get; set; }
        public string error_description { get; set; }
    }
}
