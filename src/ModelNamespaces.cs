/*
 * Namespaces the game's files import though nothing in them is used.
 */
namespace com.branevia.retroracers.model.item.game.car { }
namespace com.branevia.retroracers.model.item.game.difficulty { }
namespace com.branevia.retroracers.model.item.game.mission { }
namespace com.branevia.retroracers.model.item.game.quest { }
namespace com.branevia.retroracers.model.item.player.car { }
namespace com.branevia.retroracers.model.info { }
namespace com.branevia.retroracers.model.info.platform { }
namespace com.branevia.retroracers.model.history.race { }
namespace com.branevia.retroracers.model.history.mission { }
namespace com.branevia.retroracers.model.item.race { }
namespace com.branevia.retroracers.protocol.request.business.car { }
namespace com.branevia.retroracers.spawnable { }
namespace com.branevia.retroracers.view { }
namespace com.branevia.platform.model.unityobject { }
namespace com.branevia.xp.model.item.store.definition { }
namespace com.branevia.xp.model.entity.definition { }
namespace com.branevia.xp.application.persistence { }

