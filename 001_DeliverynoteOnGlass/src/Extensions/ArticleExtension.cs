/*
 * Maps article data between the web-service DTOs and the app's local models and templates as
 * extension methods, copying matching fields one to one. Templates built from service DTOs get the
 * device's local current time as their modification time. Article data becomes a price-supplement
 * template either directly or by way of a skip template, and the second route marks the result as
 * a skip article. Local price supplements and activities are turned back into DTOs, and
 * delivery-note articles become local price supplements.
 */
using DeliveryNoteWebService.Common.Dtos;
using DeliveryNoteWebService.Common.Enums;
using DeliverynoteOnGlass.Model;
using System;

namespace DeliverynoteOnGlass.Extensions
{
	public static class ArticleExtension
	{
		/// <summary>
		/// The numeric ActivityType is cast straight to ActivityTypes, so a number with no matching
		/// member passes through as an undefined enum value rather than raising an error.
		/// </summary>
		public static ActivityTemplate ToActivityModel(this ArticleActivityDto articleDto)
		{
			return new ActivityTemplate
			{
				ArticleNo = articleDto.ArticleNo,
				ArticleDescription = articleDto.ArticleDescription,
				CompanyNo = articleDto.CompanyNo,
				OriginalId = articleDto.Id,
				PlantNo = articleDto.PlantNo,
				TenantName = articleDto.TenantName,
				Type = articleDto.Type,
				Unit = articleDto.Unit,
				ModificationDateTime = DateTime.Now,
				ActivityType = (ActivityTypes)articleDto.ActivityType
			};
		}

		public static PriceSupplementTemplate ToModel(this ArticleDto articleDto)
		{
			return new PriceSupplementTemplate
			{
				ArticleNo = articleDto.ArticleNo,
				ArticleDescription = articleDto.ArticleDescription,
				CompanyNo = articleDto.CompanyNo,
				OriginalId = articleDto.Id,
				PlantNo = articleDto.PlantNo,
				NoteTypes = articleDto.NoteTypes,
				TenantName = articleDto.TenantName,
				Type = articleDto.Type,
				Unit = articleDto.Unit,
				ChargeType = articleDto.ChargeType,
				ModificationDateTime = DateTime.Now
			};
		}

		public static SurchargeDto ToModel(this LocalNotePriceSupplement articleDto)
		{
			return new SurchargeDto
			{
				ArticleNo = articleDto.ArticleNo,
				ArticleDescription = articleDto.ArticleDescription,
				OriginalId = articleDto.Id,
				Type = articleDto.Type,
				Unit = articleDto.Unit,
				Id = articleDto.Id,
				Quantity = articleDto.Quantity,
				ChargeType = articleDto.ChargeType
			};
		}

		public static ActivityDto ToActivityModel(this LocalNoteActivity articleDto)
		{
			return new ActivityDto
			{
				Quantity = articleDto.Quantity,
				ArticleId = articleDto.OriginalId,
				Material = articleDto.Activity,
				ForeignDeliveryNo = articleDto.ForeignDeliveryNoteNumber,
				SortOrder = articleDto.SortOrder
			};
		}

		/// <summary>
		/// Carries the supplement's own OriginalId together with its material, foreign delivery
		/// note number and sort order.
		/// </summary>
		public static SkipDto ToSkipDto(this LocalNotePriceSupplement articleDto)
		{
			return new SkipDto
			{
				ArticleNo = articleDto.ArticleNo,
				ArticleDescription = articleDto.ArticleDescription,
				OriginalId = articleDto.OriginalId,
				Type = articleDto.Type,
				Unit = articleDto.Unit,
				Id = articleDto.Id,
				Quantity = articleDto.Quantity,
				ChargeType = articleDto.ChargeType,
				Material = articleDto.Material,
				ForeignDeliveryNo = articleDto.ForeignDeliveryNoteNumber,
				SortOrder = articleDto.SortOrder
			};
		}

		/// <summary>
		/// The ChargeType fallback is written into the passed DTO itself, so after the call the
		/// caller's article reads ExtraPays instead of None; ExistsInOptimize is set to true for
		/// every article mapped here.
		/// </summary>
		public static LocalNotePriceSupplement ToModel(this DeliveryNoteArticleDto articleDto)
		{
			//old bill data have no ChargeType, so we need to fix this
			if (articleDto.ChargeType == ChargeType.None)
			{
				articleDto.ChargeType = ChargeType.ExtraPays;
			}

			return new LocalNotePriceSupplement
			{
				ArticleNo = articleDto.No,
				ArticleDescription = articleDto.Name,
				Unit = articleDto.ArticleUnit,
				Quantity = articleDto.Quantity,
				Type = articleDto.ArticleType,
				ExistsInOptimize = true,
				ChargeType = articleDto.ChargeType
			};
		}

		/// <summary>
		/// The DTO's NoteTypes goes into the template's NoteType; ToPriceSupplementTemplate maps it
		/// back to NoteTypes.
		/// </summary>
		public static SkipTemplate ToSkipTemplateModel(this ArticleDto articleDto)
		{
			return new SkipTemplate
			{
				OriginalId = articleDto.Id,
				TenantName = articleDto.TenantName,
				PlantNo = articleDto.PlantNo,
				CompanyNo = articleDto.CompanyNo,
				ArticleNo = articleDto.ArticleNo,
				ArticleDescription = articleDto.ArticleDescription,
				Unit = articleDto.Unit,
				Type = articleDto.Type,
				NoteType = articleDto.NoteTypes,
				ChargeType = articleDto.ChargeType,
				ModificationDateTime = DateTime.Now
			};
		}

		/// <summary>
		/// IsSkipArticle marks templates that came through a skip template, which the direct
		/// ArticleDto mapping in ToModel does not set; the modification time is taken anew rather
		/// than copied from the skip template.
		/// </summary>
		public static PriceSupplementTemplate ToPriceSupplementTemplate(this SkipTemplate skipTemplate)
		{
			return new PriceSupplementTemplate
			{
				ArticleNo = skipTemplate.ArticleNo,
				ArticleDescription = skipTemplate.ArticleDescription,
				CompanyNo = skipTemplate.CompanyNo,
				OriginalId = skipTemplate.OriginalId,
				PlantNo = skipTemplate.PlantNo,
				NoteTypes = skipTemplate.NoteType,
				TenantName = skipTemplate.TenantName,
				Type = skipTemplate.Type,
				Unit = skipTemplate.Unit,
				ChargeType = skipTemplate.ChargeType,
				ModificationDateTime = DateTime.Now,
				IsSkipArticle = true
			};
		}
	}
}
