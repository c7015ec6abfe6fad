/*
 * Maps a row of the Activities table that ties an article to integer note types and an integer
 * activity type.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using DeliveryNoteWebService.Common.Entities;

namespace DeliveryNoteWebService.Common.Models
{
    [Table("Activities")]
    public class ActivityModel : Entity
    {
        private ArticleModel _article;

        private int _articleId;

        /// <summary>
        /// The database generates this identity value on insert.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("activity_id")]
        public override int Id { get; set; }

        #region Property: ArticleId

        /// <summary>
        /// Under Entity Framework's naming convention this is the foreign key of Article;
        /// ArticleModel.Activities is the matching collection, and the accessors only pass values
        /// through.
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

        [Column("activity_note_types")]
        [Required]
        public int NoteTypes { get; set; }

        [Column("activity_type")]
        [Required]
        public int ActivityType { get; set; }
    }
}
