/*
 * Abstract base that gives every entity a required string primary key, Uuid, of up to 200
 * characters.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace CaldaTec.Dal.DatabaseContext
{
    public abstract class BaseEntity
    {
        [Required]
        [Key]
        [StringLength(200)]
        public String Uuid { get; set; }

    }
}
