/*
 * Presents a gadget DTO in lists, exposing its key and value plus a favorite flag that notifies
 * bindings when it changes; a null DTO is rejected at construction.
 */
using System;
using LormeNix.ManagementMobile.Shared.Dtos;

namespace LormeNix.ManagementMobile.ViewModels.Gadgets
{
	public class GadgetViewModel : BaseViewModel
	{
		readonly GadgetDto _dto;
		bool _isFavorite;

		public GadgetViewModel(GadgetDto dto, bool isFavorite = false)
		{
			_dto = dto ?? throw new ArgumentNullException("dto");
            _isFavorite = isFavorite;
		}

		public GadgetDto Dto {
			get { return _dto; }
		}

		public string Key {
			get { return _dto.Key; }
		}

		public string Value {
			get { return _dto.Value; }
		}

        public bool IsFavorite {
			get {
				return _isFavorite;
			}
			set {
				SetProperty(ref _isFavorite, value);
			}
        }
	}
}
