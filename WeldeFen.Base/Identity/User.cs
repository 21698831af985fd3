/*
 * Account record with name, email and password fields, stored as a database entity.
 */
namespace WeldeFen.Base.Identity
{
    public class User : Db.BaseEntity
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }

        
    }
}
