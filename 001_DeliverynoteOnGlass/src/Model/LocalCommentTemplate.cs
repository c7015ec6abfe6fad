/*
 * SQLite row for a comment template, with conversions to and from CommentTemplateDto. The DTO's Id
 * is stored in OriginalId and the local Id is left for SQLite to assign. Converting back puts
 * OriginalId into the DTO's Id.
 */
namespace DeliverynoteOnGlass.Model
{
    using System.Collections.Generic;
    using DeliveryNoteWebService.Common.Dtos;
    using SQLite;

    [Table("CommentTemplate")]
    public class LocalCommentTemplate
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public int OriginalId { get; set; }

        public int TenantId { get; set; }

        public string TenantName { get; set; }

        public int NoteType { get; set; }

        public string Message { get; set; }

        public static LocalCommentTemplate Create(CommentTemplateDto dto)
        {
            // Id is not set here, so the AutoIncrement key is left for SQLite.
            return new LocalCommentTemplate
            {
                OriginalId = dto.Id,
                NoteType = dto.NoteType,
                Message = dto.Message,
                TenantId = dto.TenantId,
                TenantName = dto.TenantName
            };
        }

        public static CommentTemplateDto Create(LocalCommentTemplate template)
        {
            return new CommentTemplateDto
            {
                Id = template.OriginalId,
                NoteType = template.NoteType,
                Message = template.Message,
                TenantId = template.TenantId,
                TenantName = template.TenantName
            };
        }

        /// <summary>
        /// Returns an empty list rather than null when templates is null. Otherwise it maps each
        /// element, in order, through the single-item Create.
        /// </summary>
        public static List<CommentTemplateDto> Create(List<LocalCommentTemplate> templates)
        {
            var returnList = new List<CommentTemplateDto>();

            if (templates == null)
            {
                return returnList;
            }

            templates.ForEach(x => returnList.Add(Create(x)));
            return returnList;
        }
    }
}
