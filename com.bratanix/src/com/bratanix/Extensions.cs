/*
 * Adds up the discounts of a packet list and skips packets that have none; the result is null when
 * no packet has a discount, including for an empty list.
 */
using System.Collections.Generic;

namespace com.bratanix
{
    public static class Extensions
    {
        public static decimal? DiscountSum(this List<PacketBase> list)
        {
            decimal? sum = null;
            foreach (PacketBase packet in list)
            {
                if (packet.Data.discount.HasValue)
                {
                    sum = (sum ?? 0) + packet.Data.discount.Value;
                }
            }
            return sum;
        }
    }
}
