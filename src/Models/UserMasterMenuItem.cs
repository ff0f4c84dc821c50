/*
 * Describes a menu entry by id and title, with a target Type that defaults to this class itself
 * until set.
 */
using System;

namespace BrivaFen.Models
{
    public class UserMasterMenuItem
    {
        public UserMasterMenuItem()
        {
            TargetType = typeof(UserMasterMenuItem);
        }

        public int Id { get; set; }
        public string Title { get; set; }

        public Type TargetType { get; set; }
    }
}
