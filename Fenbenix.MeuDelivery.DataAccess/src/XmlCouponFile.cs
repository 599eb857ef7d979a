/*
 * Pairs a file name with its text content.
 */
namespace Fenbenix.MeuDelivery.DataAccess
{
    public class XmlCouponFile
    {
        public string Filename { get; set; }
        public string Content { get; set; }
    }
}
