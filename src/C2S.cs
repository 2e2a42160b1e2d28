/*
 * Holds, as one verbatim string, a sproto schema that defines each request the client can send to
 * the server and the reply it gets back. The .package struct is the header placed before each
 * message. In sproto RPC, its type field carries the protocol tag (1 to 77 here) and session
 * matches a response to its request. Each protocol declares a request struct and usually a
 * response struct. Nested structs such as .accessory_data are named inside the struct that
 * declares them. Nothing in this file parses the text; it only holds it for readers.
 */
using Sproto;

/// <summary>
/// Holds the client-to-server schema in one static string, read as C2S.c2s without creating an
/// instance. Some nested type names repeat across protocols, for example coach_reward and
/// extra_add_data in set_1v1_result 7, set_2v2_result 29 and set_3v3_result 31. Each copy is scoped
/// to the response that declares it, so editing one leaves the others unchanged. In the 1v1
/// response their arrays sit at tags 4 and 5; the 2v2 and 3v3 responses put them at 3 and 4.
/// </summary>
public class C2S {
    /// <summary>
    /// Tags, not names, go on the wire, so renumbering an existing field or protocol breaks
    /// compatibility with peers built from the older text. A new field with a fresh tag is skipped
    /// by peers that do not know it. Tags must be unique within each struct. A leading asterisk
    /// marks an array: char_info's tops 4 is a list of top_data, and each top_data holds its own
    /// accessory_datas list. gm_cmd 25 has no response block, so sproto sends no reply to it. Any
    /// double quote added to this verbatim string must be written twice.
    /// </summary>
    public static string c2s = @"
        .package {
	        type 0 : integer
	        session 1 : integer
	        ud 2 : string
        }

        active_top 1 {
	        request {
		        type 0 : integer
		        id 1 : string
		        account 2 : string
	        }
	        response {
		        err_code 0 : integer
		        account 1 : string
	        }
        }

        bind_account 2 {
	        request {
		        type 0 : integer
		        id 1 : string
		        account 2 : string
                nick_name 3 : string
	        }
	        response {
		        err_code 0 : integer
	        }
        }

        login 3 {
	        request {
		        type 0 : integer
		        id 1 : string
	        }
	        response {
		        err_code 0 : integer
		        account 1 : string
	        }
        } 

        char_info 4 {
	        request {
		        account 0 : string
	        }
	        response {
		        account 0 : string
		        name 1 : string
		        gold 2 : integer
		        exp 3 : integer

                .accessory_data {
					type 0 : integer
					left_time 1 : integer
					left_cnt 2 : integer
					is_use 3 : boolean		        
                }
		        .top_data {
			        type 0 : integer
			        name 1 : string
			        hunli 2 : integer
                    top_id 3 : integer
			        is_train 4 : boolean
                    win_cnt 5 : integer
			        all_cnt 6 : integer
                    left_time 7 : integer                  
					accessory_datas 8 : *accessory_data
		        }
		
		        tops 4 : *top_data
		        qq 5 : string
		        icon 6 : integer
		        coach_id 7 : integer
                win_cnt 8 : integer
		        all_cnt 9 : integer
                match_pk_key 10 : string
                union_id 11 : integer      
                max_score 12 : integer
				qq_nick 13 : string
				magic_medal 14 : integer
				hero_medal 15 : integer
				userid 16 : integer
				qq_reward_status 17 : integer
				addr_reward_status 18 : integer
				real_name 19 : string
				tel 20 : string
				addr 21 : string  
                is_apply_cycc 22 : boolean                                         
	        }
        }

        get_top_info 5 {
	        request {
		        type 0 : integer
		        id 1 : string
	        }
	        response {
		        err_code 0 : integer
		        char_icon 1 : integer
		        char_name 2 : string
		        char_exp 3 : integer
		        top_id 4 : integer
		        top_type 5 : integer
		        top_name 6 : string
		        top_hunli 7 : integer
		        top_nfcid 8 : string
		        top_qrcode 9 : string
                .accessory_data {
					type 0 : integer
					left_time 1 : integer
					left_cnt 2 : integer
					is_use 3 : boolean
		        }
				accessory_datas 10 : *accessory_data
	        }
        }

        set_1v1_tops 6 {
	        request {
		        top_id1 0 : integer
		        top_id2 1 : integer
		        hunli 2 : integer
                coach_account 3 : string
	        }
	        response {
		        err_code 0 : integer
		        pk_key 1 : string
	        }
        }

        set_1v1_result 7 {
	        request {
		        top_id 0 : integer
		        pk_key 1 : string
	        }
	        response {
		        err_code 0 : integer
		        win_exp 1 : integer
		        lose_exp 2 : integer
		        hunli 3 : integer

                .coach_reward {
			        gold 0 : integer
			        exp 1 : integer
			        hunli 2 : integer
		        }
		
		        coach_rewards 4 : *coach_reward
                .extra_add_data {
					exp 0 : integer
					gold 1 : integer
					hunli 2 : integer
					isUseHalo 3 : boolean
					isUseSkin 4 : boolean
		        }
				extra_add_datas 5 : *extra_add_data
				is_add_coach_rewards 6 : *boolean
	        }
        }

        coach_login 8 {
	        request {
		        account 0 : string
		        pwd 1 : string
	        }
	        response {
		        err_code 0 : integer
		        uid 1 : integer
		        level 2 : integer
		        name 3 : string
                union_ids 4 : *integer
	        }
        }

        coach_change_name 9 {
	        request {
		        account 0 : string
		        name 1 : string
	        }
	        response {
		        ok 0 : boolean
	        }
        }

        player_change_name 10 {
	        request {
		        account 0 : string
		        name 1 : string
	        }
	        response {
		        ok 0 : boolean
	        }
        }

        player_change_icon 11 {
	        request {
		        account 0 : string
		        icon 1 : integer
	        }
	        response {
		        ok 0 : boolean
	        }
        }

        get_gift_bag 12 {
	        request {
		        account 0 : string
		        cdkey 1 : string
	        }
	        response {
		        err_code 0 : integer
                gold 1 : integer
		        exp 2 : integer
	        }
        }

        set_promoter_uid 13 {
	        request {
		        account 0 : string
		        uid 1 : integer
		        type 2 : integer
	        }
	        response {
		        err_code 0 : integer
	        }
        }

        top_train 14 {
	        request {
                account 0 : string
		        top_id 1 : integer
	        }
	        response {
		        err_code 0 : integer
		        hunli 1 : integer
	        }
        }

        get_rank_list 15 {
	        request {
		        account 0 : string
		        type 1 : integer
	        }
	        response {
		        myrank 0 : integer
		        is_has_reward 1 : boolean
		
		        .rank_data {
			        name 0 : string
			        hunli 1 : integer
			        top_name 2 : string  
                    account 3 : string                
		        }
		
		        rank_datas 2 : *rank_data
	        }
        }

        get_rank_reward 16 {
	        request {
		        account 0 : string
		        type 1 : integer
	        }
	        response {
		        err_code 0 : integer
		        gold 1 : integer
		        exp 2 : integer
	        }
        }

        top_change_name 17 {
	        request {
		        account 0 : string
		        top_id 1 : integer
                name 2 : string
	        }
	        response {
		        ok 0 : boolean
	        }
        }

        get_friend_list 18 {
	        request {
		        type 0 : integer
                account 1 : string
	        }
	        response {
		        .friend_data {
			        account 0 : string
			        name 1 : string
			        icon 2 : integer
			        exp 3 : integer
		        }
		        friend_datas 0 : *friend_data
	        }
        }

        friend_delete 19 {
	        request {
		        account 0 : string
                friend_account 1 : string
	        }
	        response {
		        ok 0 : boolean
	        }
        }

        friend_search 20 {
	        request {
		        account 0 : string
	        }
	        response {
		        .search_data {
			        account 0 : string
			        name 1 : string
			        exp 2 : integer
			        hunli 3 : integer
		        }
		        search_datas 0 : *search_data
	        }
        }

        friend_find 21 {
	        request {
		        account 0 : string
		        friend_name 1 : string
	        }
	        response {
                err_code 0 : integer 
		        account 1 : string
		        name 2 : string
		        exp 3 : integer
		        hunli 4 : integer
	        }
        }

        friend_add 22 {
	        request {
		        account 0 : string
                friend_account 1 : string
	        }
	        response {
		        err_code 0 : integer
	        }
        }

        friend_add_tips 23 {
	        request {
		        account 0 : string
	        }
	        response {
		        .tips_data {
			        account 0 : string
			        name 1 : string
		        }
		        tips_datas 0 : *tips_data
	        }
        }

        friend_add_reply 24 {
	        request {
		        account 0 : string
                friend_account 1 : string
		        op 2 : integer
	        }
	        response {
		        err_code 0 : integer
	        }
        }

        gm_cmd 25 {
            request {
		        account 0 : string
		        cmd 1 : string
	        }
        }

        get_task_list 26 {
	        request {
		        account 0 : string
	        }
	        response {
		        .task_data {
                    task_type 0 : integer
			        task_id 1 : integer
			        task_value 2 : integer
			        status 3 : integer
                    left_time 4 : integer                 
		        }	
		        task_datas 0 : *task_data
                union_notice 1 : string
	        }
        }

        get_task_reward 27 {
	        request {
		        account 0 : string
                task_type 1 : integer
		        task_id 2 : integer
	        }
	        response {
		        ok 0 : boolean
                rate 1 : integer
	        }
        }


        set_2v2_tops 28 {
	        request {
		        top_id1 0 : integer
		        top_id2 1 : integer
		        top_id3 2 : integer
		        top_id4 3 : integer
		        hunli 4 : integer
		        coach_account 5 : string
	        }
	        response {
		        err_code 0 : integer
		        pk_key 1 : string
	        }
        }

        set_2v2_result 29 {
	        request {
		        top_id 0 : integer
		        pk_key 1 : string
	        }
	        response {
		        err_code 0 : integer
		        exps 1 : *integer
		        hunli 2 : integer
                .coach_reward {
			        gold 0 : integer
			        exp 1 : integer
			        hunli 2 : integer
		        }		
		        coach_rewards 3 : *coach_reward
                .extra_add_data {
					exp 0 : integer
					gold 1 : integer
					hunli 2 : integer
					isUseHalo 3 : boolean
					isUseSkin 4 : boolean
		        }
				extra_add_datas 4 : *extra_add_data
				is_add_coach_rewards 5 : *boolean
	        }
        }

        set_3v3_tops 30 {
	        request {
		        top_id1 0 : integer
		        top_id2 1 : integer
		        top_id3 2 : integer
		        top_id4 3 : integer
		        top_id5 4 : integer
		        top_id6 5 : integer
		        hunli 6 : integer
		        coach_account 7 : string
	        }
	        response {
		        err_code 0 : integer
		        pk_key 1 : string
	        }
        }

        set_3v3_result 31 {
	        request {
		        top_id 0 : integer
		        pk_key 1 : string
	        }
	        response {
		        err_code 0 : integer
		        exps 1 : *integer
		        hunli 2 : integer
                .coach_reward {
			        gold 0 : integer
			        exp 1 : integer
			        hunli 2 : integer
		        }		
		        coach_rewards 3 : *coach_reward
                .extra_add_data {
					exp 0 : integer
					gold 1 : integer
					hunli 2 : integer
					isUseHalo 3 : boolean
					isUseSkin 4 : boolean
		        }
				extra_add_datas 4 : *extra_add_data
				is_add_coach_rewards 5 : *boolean
	        }
        }

        get_activity_data 32 {
	        request {
		        account 0 : string
	        }
	        response {
		        err_code 0 : integer
		        .activity_data {
			        activity_type 0 : integer
			        activity_id 1 : integer
			        activity_value 2 : integer
                    activity_status 3 : integer
			        reward_status 4 : integer
		        }
		
		        activity_datas 1 : *activity_data
		        is_win_top 2 : boolean
		        get_top_tel 3 : string
                get_top_address 4 : string
        		get_top_name 5 : string
		        is_win_phone 6 : boolean
		        get_phone_tel 7 : string
                get_phone_address 8 : string
		        get_phone_name 9 : string
		        win_phone_ticket 10 : integer
		        win_phone_player_name 11 : string
		        last_week_tickets 12 : *integer
		        this_week_tickets 13 : *integer
                last_week_hero_myrank 14 : integer
				last_week_hero_myhunli 15 : integer
				last_week_50rank_hunli 16 : integer
				is_win_ipad 17 : boolean
				get_ipad_tel 18 : string
				get_ipad_address 19 : string
				get_ipad_name 20 : string
	        }
        }

        get_activity_reward 33 {
	        request {
		        account 0 : string
		        activity_type 1 : integer
		        activity_id 2 : integer
	        }
	        response {
		        err_code 0 : integer
		        reward_id 1 : integer
		        top_id 2 : integer
		        tickets 3 : *integer
	        }
        }

        set_activity_win_tel 34 {
	        request {
		        account 0 : string
		        activity_type 1 : integer
		        tel 2 : string
                address 3 : string
		        name 4 : string
	        }
	        response {
		        err_code 0 : integer
	        }
        }

        set_10v10_result 35 {
	        request {
		        .player_info {
			        top_id 0 : integer
			        player_no 1 : integer
		        }
		        player_infos 0 : *player_info

		        hunli 1 : integer
                coach_account 2 : string

                small_key 3 : string
	        }
	        response {
		        ok 0 : boolean
	        }
        }

        no_use_no_use 36 {
            request {
	        }
	        response {	
	        }
        }

        get_match_result 37 {
	        request {
		        account 0 : string
	        }
	        response {
                match_type 0 : integer
		        .match_result {
			        player_no 0 : integer
			        char_name 1 : string
			        top_name 2 : string
		        }	
		        match_results 1 : *match_result
                room_name 2 : string
	        }
        }

        check_need_update 38 {
	        request {
		        version 0 : string
	        }
	        response {
		        result 0 : integer
	        }
        }

        get_rooms_info 39 {
	        request {
		        account 0 : string
	        }
	        response {
		        .room_info {
			        room_name 0 : string
			        room_password 1 : string
			        pk_key 2 : string
		        }
		        room_infos 0 : *room_info
	        }
        }

        create_room 40 {
	        request {
		        account 0 : string
		        room_name 1 : string
		        room_password 2 : string
		        hunli 3 : integer
	        }
	        response {
		        err_code 0 : integer
		        pk_key 1 : string
	        }
        }

        enter_room 41 {
	        request {
		        account 0 : string
		        pk_key 1 : string
	        }
	        response {
		        err_code 0 : integer
		        room_owner_account 1 : string
		        hunli 2 : integer
	        }
        }

        get_room_data 42 {
	        request {
		        pk_key 0 : string
	        }
	        response {	
		        err_code 0 : integer
		        .group_data {
			        coach_name 0 : string
			        coach_no 1 : integer
			        match_status 2 : integer
			        win_name 3 : string
		        }
		        group_datas 1 : *group_data		
	        }
        }

        out_of_room 43 {
	        request {
		        pk_key 0 : string
		        account 1 : string
	        }
	        response {
		        ok 0 : boolean
	        }
        }

        set_group_match_result 44 {
	        request {
		        pk_key 0 : string
		        account 1 : string
		        .player_info {
			        top_id 0 : integer
			        player_no 1 : integer
		        }
		        player_infos 2 : *player_info
	        }
	        response {
		        ok 0 : boolean
	        }
        }

        enter_final_month_match 45 {
	        request {
		        pk_key 0 : string
                account 1 : string
	        }
	        response {
		        ok 0 : boolean
		        .member_info {
			        char_icon 0 : integer
			        char_name 1 : string
			        char_exp 2 : integer
			        top_id 3 : integer
			        top_type 4 : integer
			        top_name 5 : string
			        top_hunli 6 : integer
			        coach_no 7 : integer
		        }
		        member_infos 1 : *member_info
	        }
        }

        set_final_month_match_result 46 {
	        request {
		        pk_key 0 : string
		        account 1 : string
                .player_info {
			        top_id 0 : integer
			        player_no 1 : integer
		        }
		        player_infos 2 : *player_info
	        }
	        response {
		        ok 0 : boolean
	        }
        }

        coach_create_union 47 {
	        request {
		        account 0 : string
	        }
	        response {
		        ok 0 : boolean
		        union_id 1 : integer
	        }
        }

        coach_add_union_member 48 {
	        request {
		        account 0 : string
		        union_id 1 : integer
		        id 2 : string
		        type 3 : integer
	        }
	        response {
		        err_code 0 : integer	
                char_name 1 : string
	        }
        }

        change_union_name 49 {
	        request {
		        account 0 : string
		        union_id 1 : integer
		        name 2 : string
	        }
	        response {
		        ok 0 : boolean
	        }
        }

        player_quit_union 50 {
	        request {
		        account 0 : string
		        union_id 1 : integer
	        }
	        response {
		        ok 0 : boolean
	        }
        }

        get_union_info 51 {
	        request {
		        account 0 : string
                acc_type 1 : integer
		        union_id 2 : integer
	        }
	        response {
		        union_name 0 : string
		        coach_name 1 : string
		        coach_level 2 : integer
		        .union_member_info {
			        account 0 : string
			        name 1 : string
			        icon 2 : integer
			        exp 3 : integer
			        top_cnt 4 : integer
		        }
		        union_member_infos 3 : *union_member_info
                coach_account 4 : string
	        }
        }

        coach_release_notice 52 {
	        request {
		        account 0 : string
		        union_id 1 : integer
		        notice_info 2 : string
		        left_time 3 : integer
	        }
	        response {
		        ok 0 : boolean
	        }
        }

        coach_release_task 53 {
	        request {
		        account 0 : string
		        union_id 1 : integer
		        task_id 2 : integer
		        left_time 3 : integer
	        }
	        response {
		        err_code 0 : integer
	        }
        }

        coach_get_notice_task 54 {
	        request {
		        account 0 : string
		        union_id 1 : integer
	        }
	        response {
		        notice_info 0 : string
		        notice_left_time 1 : integer
		        task_id 2 : integer
		        task_left_time 3 : integer
                union_name 4 : string
	        }
        }

        get_tops_exchange_left_cnt 55 {
	        request {
		        account 0 : string
	        }
	        response {
		        left_cnts 0 : *integer
	        }
        }

        exchange_top 56 {
	        request {
		        account 0 : string
		        top_type 1 : integer
		        name 2 : string
		        tel 3 : string
		        addr 4 : string
	        }
	        response {
		        ok 0 : boolean
	        }
        }

        get_exchange_top_records 57 {
	        request {
		        account 0 : string
	        }
	        response {
		        .record_info {
			        exchange_time 0 : integer
			        top_type 1 : integer
			        name 2 : string
			        tel 3 : string
			        addr 4 : string
		        }
		        record_infos 0 : *record_info
	        }
        }

        get_chat_tips 58 {
	        request {
		        account 0 : string
		        acc_type 1 : integer
	        }
	        response {
		        tips_account 0 : *string
	        }
        }

        receive_chat_msg 59 {
	        request {
		        account 0 : string
		        acc_type 1 : integer
		        friend_account 2 : string
		        friend_acc_type 3 : integer
	        }
	        response {
		        chat_msg_list 0 : *string
	        }
        }

        send_chat_msg 60 {
	        request {
		        account 0 : string
		        acc_type 1 : integer
		        friend_account 2 : string
		        friend_acc_type 3 : integer
		        chat_msg 4 : string
	        }
	        response {
		        ok 0 : boolean
	        }
        }

        get_coach_assess_data 61 {
	        request {
		        account 0 : string
	        }
	        response {
		        m1v1_cnt 0 : integer
		        m2v2_cnt 1 : integer
		        m3v3_cnt 2 : integer
		        m10v10_cnt 3 : integer
		        m10v10_top_cnt 4 : integer
                union_member_cnt 5 : integer
	        }
        }

        set_mini_game_result 62 {
	        request {
		        account 0 : string
		        score 1 : integer
		        gold 2 : integer
	        }
	        response {
		        ok 0 : boolean
	        }
        }

        unwrap_top 63 {
	        request {
		        account 0 : string
		        top_id 1 : integer
	        }
	        response {
		        ok 0 : boolean
	        }
        }

        create_account_by_platform 64 {
	        request {
		        type 0 : integer
		        id 1 : string
                nick_name 2 : string
	        }
	        response {
		        err_code 0 : integer
		        account 1 : string
	        }
        }

        friend_find_by_id 65 {
	        request {
		        account 0 : string
		        friend_id 1 : integer
	        }
	        response {
		        err_code 0 : integer
		        account 1 : string
		        name 2 : string
		        exp 3 : integer
		        hunli 4 : integer
	        }
        }

        binding_player_info 66 {
            request {
		        account 0 : string
		        name 1 : string
                tel 2 : string
                addr 3 : string
                addr_id 4 : string
	        }
	        response {
		        ok 0 : boolean
	        }
        }

        get_binding_reward 67 {
            request {
		        account 0 : string
		        type 1 : integer
	        }
	        response {
		        err_code 0 : integer  
                gold 1 : integer
		        hunli 2 : integer
		        top_id 3 : integer
	        }
        }

        friend_search_same_city 68 {
            request {
		        account 0 : string
	        }
	        response {
		        .search_data {
			        account 0 : string
			        name 1 : string
			        exp 2 : integer
			        hunli 3 : integer
		        }
		        search_datas 0 : *search_data
	        }
        }

        char_info_add 69 {
	        request {
		        account 0 : string
	        }
	        response {
		        max_score 0 : integer
		        qq_nick 1 : string
		        magic_medal 2 : integer
		        hero_medal 3 : integer
		        userid 4 : integer
		        qq_reward_status 5 : integer
		        addr_reward_status 6 : integer
		        real_name 7 : string
		        tel 8 : string
		        addr 9 : string
	        }
        }

        buy_accessory 70 {
	        request {
		        account 0 : string
		        top_id 1 : integer
		        accessory_type 2 : integer
		        time_type 3 : integer
	        }
	        response {
		        err_code 0 : integer
	        }
        }

        change_used_accessory 71 {
	        request {
		        account 0 : string
		        top_id 1 : integer
		        accessory_type 2 : integer
		        use_status 3 : integer
	        }
	        response {
		        ok 0 : boolean
	        }
        }

        gold_exchange_hunli 72 {
	        request {
		        account 0 : string
		        exchange_gold 1 : integer
		        top_id 2 : integer
	        }
	        response {
		        ok 0 : boolean
	        }
        }

        apply_for_national_competition 73 {
	        request {
		        account 0 : string
		        age 1 : integer
		        class 2 : string
		        qq 3 : string
		        school 4 : string
	        }
	        response {
		        err_code 0 : integer
	        }
        }

        get_pet_reward 74 {
	        request {
		        account 0 : string
		        top_id 1 : integer
		        accessory_type 2 : integer
	        }
	        response {
		        err_code 0 : integer
		        hunli 1 : integer
		        exp 2 : integer
		        gold 3 : integer
	        }
        }

        get_cycc_city_or_act_list 75 {
	        request {
                account 0 : string
		        get_type 1 : integer
	        }
	        response {
                err_code 0 : integer
		        .cycc_city_or_act_data {
			        name 0 : string
			        time 1 : string
			        addr 2 : string
			        reward 3 : string
			        other 4 : string
		        }
		        cycc_city_or_act_datas 1 : *cycc_city_or_act_data
	        }
        }

        get_contestants 76 {
	        request {
		        account 0 : string
	        }
	        response {
		        err_code 0 : integer
		        list1 1 : string
		        list2 2 : string
		        list3 3 : string
	        }
        }

        get_top_basic_info 77 {
	        request {
		        type 0 : integer
		        id 1 : string
	        }
	        response {
		        err_code 0 : integer
		        top_id 1 : integer
		        top_type 2 : integer
		        top_name 3 : string
		        top_nfcid 4 : string
		        top_qrcode 5 : string
	        }
        }";
}
