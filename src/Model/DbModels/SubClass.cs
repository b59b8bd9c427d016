/*
 * A stored sub-class, tied to its class through ClassUuid and to a user through UserUuid.
 */
using CaldaTec.Dal.DatabaseContext;

namespace CaldaTec.Model.DbModels
{
    public class SubClass : BaseEntity
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string ClassUuid { get; set; }
        public string UserUuid { get; set; }
    }
}
