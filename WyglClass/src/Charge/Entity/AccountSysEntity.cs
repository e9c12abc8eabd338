/*
 * Declares an empty entity class whose only member is a parameterless constructor.
 */
using BelleRia.Ado;
using BelleRia.Base;

namespace WyglClass.Charge.Entity
{
    public class AccountSysEntity
    {
        public AccountSysEntity()
        {
        }
    }
}
