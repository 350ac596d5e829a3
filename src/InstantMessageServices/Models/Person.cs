/*
 * Holds a person's key together with first and last name.
 */
namespace InstantMessageServices.Models
{
    public class Person
    {
        public decimal PersonKey { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }
    }
}
