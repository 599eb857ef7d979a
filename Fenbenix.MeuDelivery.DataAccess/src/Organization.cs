/*
 * Organization profile filled by GetOrganization through column aliases. That query selects no
 * Email column, so Email stays null on loaded objects.
 */
using System;

namespace Fenbenix.MeuDelivery.DataAccess
{
    public class Organization
    {
        public int Id { get; set; }
        public string Email { get; set; }
        public string Name { get; set; }
        public string Photo { get; set; }
        public string Phone { get; set; }
        public string Phone2 { get; set; }
        public string ZipCode { get; set; }
        public string Street { get; set; }
        public string Number { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string Plan { get; set; }
        public DateTime CreatedAt { get; set; }
    }
}
