/*
 * Maps a row of the Surcharges table that ties an article to an integer note-types value, the same
 * shape as the skip rows.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using DeliveryNoteWebService.Common.Entities;

namespace DeliveryNoteWebService.Common.Models
{
    [Table("Surcharges")]
    public class SurchargeModel : Entity
    {
        private ArticleModel _article;

        private int _articleId;

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("surcharge_id")]
        public override int Id { get; set; }

        #region Property: ArticleId

        /// <summary>
        /// Foreign key for Article by Entity Framework convention; ArticleModel.Surcharges is the
        /// matching collection on the other side.
        /// </summary>
        public int ArticleId
        {
            get => _articleId;
            set => _articleId = value;
        }

        #endregion Property: ArticleId

        public ArticleModel Article
        {
            get => _article;
            set => _article = value;
        }

        [Column("surcharge_note_types")]
        [Required]
        public int NoteTypes { get; set; }
    }
}
