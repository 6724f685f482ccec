// Stand-in for the CCAvenue payment library (billing): the app only creates its crypto helper.
namespace CCA.Util
{
    public class CCACrypto
    {
    }
}
