/*
 * Maps a row of the skips table that ties an article to an integer note-types value.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using DeliveryNoteWebService.Common.Entities;

namespace DeliveryNoteWebService.Common.Models
{
    [Table("skips")]
    public class SkipModel : Entity
    {
        private ArticleModel _article;

        private int _articleId;

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("skip_id")]
        public override int Id { get; set; }

        #region Property: ArticleId

        /// <summary>
        /// Foreign key for Article by Entity Framework convention; ArticleModel has no skips
        /// collection, so the link is navigable from this side only.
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

        [Column("skip_note_types")]
        [Required]
        public int NoteTypes { get; set; }
    }
}
