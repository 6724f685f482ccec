/*
 * Menu entry data: an id, a title, an icon and the Type stored as the entry's target.
 */
using System;

namespace torsaTro.Models
{
 class MasterPageItem
    {
        public int id { get; set; }
        public string Title { get; set; }
        public string Icon { get; set; }
        public Type TargetType { get; set; }
    }
}
