/*
 * Declares the identity members a user object exposes: settable ids, language code and auth name,
 * plus read-only name forms.
 */
namespace Utils.Interfaces
{    public interface IUserIdentity
    {    int IdUser { get; set; }
         string ShortName { get; }
         int IdAdminUser { get; set; }
         string LangCode { get; set; }
         string AuthName { get; set; }
         string DisplayName { get; }
         string Name { get; }
    }
}
