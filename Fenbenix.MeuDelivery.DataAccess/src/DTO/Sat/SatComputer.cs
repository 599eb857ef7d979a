/*
 * One computer's cashier assignment; its property names match the parameters in SatConfigDAO's
 * SQL.
 */
using System;

namespace Fenbenix.MeuDelivery.DataAccess.DTO.Sat
{
    public class SatComputer
    {
        public ushort NumeroCaixa { get; set; }
        public Guid Guid { get; set; }
        public int CodigoOrganizacao { get; set; }
    }
}
