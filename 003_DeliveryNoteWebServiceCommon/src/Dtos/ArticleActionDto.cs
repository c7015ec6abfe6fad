/*
 * Pairs an article with an ActionType inherited from ActionDtoBase; the generic form lets the
 * article be any type instead of ArticleDto.
 */
namespace DeliveryNoteWebService.Common.Dtos
{
    using DeliveryNoteWebService.Common.Enums;
    using ProtoBuf;

    public class ArticleActionDto : ActionDtoBase
    {
        public ArticleDto Article { get; set; }
    }
    public class ArticleActionDto<TArticle> : ActionDtoBase
    {
        public TArticle Article { get; set; }
    }

    public class ActionDtoBase
    {
        [ProtoMember(4)]
        public ActionType ActionType { get; set; }
    }
}
